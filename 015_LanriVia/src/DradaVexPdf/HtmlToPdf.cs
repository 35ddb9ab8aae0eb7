/*
 * Converts a web page address or an HTML string into a PDF document and returns it as a
 * PdfDocument, a byte array, a stream or a file. Every public entry point ends in
 * ConvertToPdfDocument, which builds a native PdfContext from the Document options and renders the
 * HTML into image tiles with a new HtmlToImage engine. That rendering runs under a semaphore
 * shared by all instances. The method then draws the tiles onto PDF pages, adds the header, the
 * footer and the documents placed before the HTML, and records ConversionInfo. AddTableOfContents
 * then creates form fields, inserts a table of contents in front of the HTML pages and appends the
 * documents placed after it. The byte array, stream and file outputs go through ConvertToStream,
 * which saves the native document and always closes it, while PageEventRelay passes the layout
 * engine's page callbacks on to the public events.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using LanriVia;

namespace DradaVexPdf
{

	/// <summary>
	/// Converts an HTML string or an URL to PDF document and saves it to a file or to a memory byte array or 
	/// to a stream.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class HtmlToPdf : HtmlConverterBase
	{
		/// <summary>
		/// Created once in the constructor and reused by every conversion; its options are read
		/// again each time, and its documentHandle is pointed at the document being built.
		/// </summary>
		private PdfDocumentControl _outputDocument;
		/// <summary>
		/// Only copied into the HtmlToImage engine when a conversion starts; it has no other effect
		/// in this class.
		/// </summary>
		private bool _trimToBrowserWidth;
		/// <summary>
		/// Passed unchanged to HtmlToImage; the positions it finds come back through the html
		/// section and are collected into ConversionInfo by AddTableOfContents.
		/// </summary>
		private string[] _selectedHtmlElements;
		/// <summary>
		/// Passed unchanged to HtmlToImage on every conversion.
		/// </summary>
		private string[] _hiddenHtmlElements;
		/// <summary>
		/// Set to null when a conversion starts and assigned only when ConvertToPdfDocument reaches
		/// its end, so it stays null after a conversion that threw.
		/// </summary>
		private HtmlConversionInfo _conversionInfo;
		/// <summary>
		/// Defaults to true and is copied into HtmlToImage.RenderPostScriptFonts on each
		/// conversion.
		/// </summary>
		private bool _renderPostScriptFonts = true;
		/// <summary>
		/// Defaults to true and is copied into the viewer's retrieveExcludedElements setting.
		/// </summary>
		private bool _retrieveExcludedElements = true;

		/// <summary>
		/// Lock object that guards only the lazy creation of the shared semaphore.
		/// </summary>
		private static object _sync = new object();
		/// <summary>
		/// Shared by all converter instances and created on the first read of ConverterSync.
		/// </summary>
		private static Semaphore _converterSync = null;

		/// <summary>
		/// The maximum number of conversions that can run in parallel
		/// </summary>
		public static int MaxParallelConversions = 4;

		/// <summary>
		/// Raised when a PDF page is created during conversion
		/// </summary>
		public event PdfPageCreatingDelegate PageCreatingEvent;

		/// <summary>
		/// Raised before the HTML content is laid out in a PDF page
		/// </summary>
		public event PdfPageLayoutingDelegate PageLayoutingEvent;

		/// <summary>
		/// Raised after the HTML content was laid out in a PDF page
		/// </summary>
		public event PdfPageLayoutingEndedDelegate PageLayoutingEndedEvent;

		/// <summary>
		/// Raised after the HTML was loaded
		/// </summary>
		public event HtmlLoadedDelegate HtmlLoadedEvent;

		#region Constructors	

		/// <summary>
		/// Default constructor
		/// </summary>
		public HtmlToPdf()
		{
			// The options object exists before any property is set, so Document never returns
			// null.
			_outputDocument = new PdfDocumentControl();
		}

		#endregion

		#region Public members

		/// <summary>
		/// The options of the generated PDF document
		/// </summary>
		public PdfDocumentControl Document
		{
			// Always returns the same instance, so changes made to it apply to the next conversion
			// run by this converter.
			get { return _outputDocument; }
		}

		/// <summary>
		/// Information about the last conversion
		/// </summary>
		public HtmlConversionInfo ConversionInfo
		{
			// Null before the first conversion and after any conversion that failed.
			get { return _conversionInfo; }
		}

		/// <summary>
		/// Trims the rendered HTML to the browser width
		/// </summary>
		public bool TrimToBrowserWidth
		{
			// Plain flag; the value is handed to the browser engine at conversion time.
			get { return _trimToBrowserWidth; }
			set { _trimToBrowserWidth = value; }
		}

		/// <summary>
		/// Renders the PostScript fonts
		/// </summary>
		public bool RenderPostScriptFonts
		{
			// Plain flag with a default of true; see RenderPostScriptFonts on HtmlToImage.
			get { return _renderPostScriptFonts; }
			set { _renderPostScriptFonts = value; }
		}

		/// <summary>
		/// The selectors of the HTML elements whose position is retrieved after conversion
		/// </summary>
		public string[] SelectedHtmlElements
		{
			// The array reference is stored as given; a later change to its items shows in the
			// next conversion.
			get { return _selectedHtmlElements; }
			set { _selectedHtmlElements = value; }
		}

		/// <summary>
		/// Retrieves the excluded elements
		/// </summary>
		public bool RetrieveExcludedElements
		{
			// Plain flag with a default of true; read when the viewer is configured.
			get { return _retrieveExcludedElements; }
			set { _retrieveExcludedElements = value; }
		}

		/// <summary>
		/// The selectors of the HTML elements that are hidden during conversion
		/// </summary>
		public string[] HiddenHtmlElements
		{
			// The array reference is stored as given and passed on to HtmlToImage.
			get { return _hiddenHtmlElements; }
			set { _hiddenHtmlElements = value; }
		}

		/// <summary>
		/// For internal use
		/// </summary>
		internal static System.Threading.Semaphore ConverterSync
		{
			// MaxParallelConversions is read only on the first access, where it becomes both the
			// initial and the maximum count. For example, with 2 set before the first conversion,
			// at most two threads are inside the rendering section at once, and setting 8
			// afterwards leaves the limit at 2.
			get
			{
				// The lock keeps two threads that arrive together from each creating their own
				// semaphore and so doubling the limit.
				lock (_sync)
				{
					if (_converterSync == null)
						_converterSync = new Semaphore(MaxParallelConversions, MaxParallelConversions);
				}

				// Returned outside the lock, because the reference never changes once it has been
				// assigned.
				return _converterSync;
			}
		}

		#region Saving to PdfDocument

		/// <summary>
		/// Converts an URL to PDF document and returns the result as a PdfDocument object.
		/// </summary>
		/// <param name="url">URL that points to the web page</param>
		/// <returns>The PDF document</returns>
		public PdfDocument ConvertUrlToPdfDocument(string url)
		{
			// The URL path: no HTML or base URLs are given, and useHttpUrl tells the core method
			// to load the address.
			return ConvertToPdfDocument(url, null, null, null, true);
		}

		/// <summary>
		/// Converts an HTML string to PDF document and returns the result as a PdfDocument object.
		/// For HTML containing relative URLs the base URL is used for building the absolute URLs.
		/// </summary>
		/// <param name="html">HTML string</param>
		/// <param name="baseUrl">Base URL</param>
		/// <returns>The PDF document</returns>
		public PdfDocument ConvertHtmlToPdfDocument(string html, string baseUrl)
		{
			// The same base URL is passed as both the HTTP base and the HTML base.
			return ConvertToPdfDocument(null, html, baseUrl, baseUrl, false);
		}
		#endregion

		#region Saving to memory

		/// <summary>
		/// Converts an URL to PDF document and returns the result as a memory buffer.
		/// </summary>
		/// <param name="url">URL that points to the web page</param>
		/// <returns>Memory buffer that contains a PDF document</returns>
		public byte[] ConvertUrlToMemory(string url)
		{
			// Same as ConvertUrlToPdfDocument, but the result is saved into a byte array and the
			// native document is closed.
			return ConvertToMemory(url, null, null, null, true);
		}

		/// <summary>
		/// Converts an HTML string to PDF document and returns the result as a memory buffer.
		/// For HTML containing relative URLs the base URL is used for building the absolute URLs.
		/// </summary>
		/// <param name="html">HTML string</param>
		/// <param name="baseUrl">Base URL</param>
		/// <returns>Memory buffer that contains a PDF document</returns>
		public byte[] ConvertHtmlToMemory(string html, string baseUrl)
		{
			// The HTML variant of the byte array output, with baseUrl used for both base URL
			// arguments.
			return ConvertToMemory(null, html, baseUrl, baseUrl, false);
		}
		#endregion

		#region Saving to a stream

		/// <summary>
		/// Converts an URL to PDF document and saves the result to a .Net stream.
		/// </summary>
		/// <param name="url">URL that points to the web page</param>
		/// <param name="outputStream">Output .Net stream</param>
		public void ConvertUrlToStream(string url, Stream outputStream)
		{
			// Writes directly into the caller's stream; the stream is not closed here.
			ConvertToStream(outputStream, url, null, null, null, true);
		}

		/// <summary>
		/// Converts an HTML string to PDF document and saves the result to a .Net stream.
		/// For HTML containing relative URLs the base URL is used for building the absolute URLs.
		/// </summary>
		/// <param name="html">HTML string</param>
		/// <param name="baseUrl">Base URL</param>
		/// <param name="outputStream">Output .Net stream</param>
		public void ConvertHtmlToStream(string html, string baseUrl, Stream outputStream)
		{
			// The HTML variant of the stream output; the caller keeps ownership of outputStream.
			ConvertToStream(outputStream, null, html, baseUrl, baseUrl, false);
		}
		#endregion

		#region Saving to file

		/// <summary>
		/// Converts an URL to PDF document and writes the result to a file.
		/// </summary>
		/// <param name="url">URL that points to the web page</param>
		/// <param name="outputFile">Output file path</param>
		public void ConvertUrlToFile(string url, string outputFile)
		{
			// The whole conversion runs before the file is opened, so a failed conversion leaves
			// any existing file as it was.
			byte[] fileBytes = ConvertUrlToMemory(url);
			FileStream fs = null;
			try
			{
				// FileMode.Create truncates an existing file, and FileShare.Read lets other
				// readers open it while it is being written.
				fs = new FileStream(outputFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
				fs.Write(fileBytes, 0, fileBytes.Length);
			}
			finally
			{
				// Closing in finally releases the file handle even when Write throws.
				if (fs != null)
					fs.Close();
			}
		}

		/// <summary>
		/// Converts an HTML string to PDF document and writes the result to a file.
		/// For HTML containing relative URLs the base URL is used for building the absolute URLs.
		/// </summary>
		/// <param name="html">HTML string</param>
		/// <param name="baseUrl">Base URL</param>
		/// <param name="outputFile">Output file path</param>
		public void ConvertHtmlToFile(string html, string baseUrl, string outputFile)
		{
			// Same pattern as ConvertUrlToFile: convert to memory first, then create or overwrite
			// the file.
			byte[] fileBytes = ConvertHtmlToMemory(html, baseUrl);
			FileStream fs = null;
			try
			{
				// Truncates any existing file and allows concurrent readers during the write.
				fs = new FileStream(outputFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
				fs.Write(fileBytes, 0, fileBytes.Length);
			}
			finally
			{
				if (fs != null)
					fs.Close();
			}
		}
		#endregion
		#endregion

		#region Protected members

		/// <summary>
		/// Core conversion method that takes as input an URL or HTML string and returns as result a memory buffer
		/// </summary>
		/// <param name="url"></param>
		/// <param name="html"></param>
		/// <param name="httpBaseUrl"></param>
		/// <param name="htmlBaseUrl"></param>
		/// <param name="useHttpUrl"></param>
		/// <returns></returns>
		byte[] ConvertToMemory(String url, String html, String httpBaseUrl, String htmlBaseUrl, Boolean useHttpUrl)
		{
			// Stays null only when an exception is already leaving the method, so a successful
			// call never returns null.
			byte[] fileBytes = null;

			// Intermediate buffer for the saved PDF; it is closed in the finally block below.
			MemoryStream fileMemStream = new MemoryStream();
			try
			{
				ConvertToStream(fileMemStream, url, html, httpBaseUrl, htmlBaseUrl, useHttpUrl);
				fileBytes = new byte[fileMemStream.Length];
				// GetBuffer exposes the internal array, which is often larger than what was
				// written. Copying only Length bytes gives exactly the PDF; for example, a
				// capacity of 8192 with 5000 bytes written yields a 5000-byte result.
				Array.Copy(fileMemStream.GetBuffer(), fileBytes, fileBytes.Length);
			}
			finally
			{
				// Runs on failure too; the exception from ConvertToStream still propagates to the
				// caller.
				fileMemStream.Close();
				fileMemStream = null;
			}

			return fileBytes;
		}

		/// <summary>
		/// Core conversion method that takes as input an URL or HTML string and writes the result to a stream
		/// </summary>
		/// <param name="outputStream"></param>
		/// <param name="url"></param>
		/// <param name="html"></param>
		/// <param name="httpBaseUrl"></param>
		/// <param name="htmlBaseUrl"></param>
		/// <param name="useHttpUrl"></param>
		void ConvertToStream(Stream outputStream, String url, String html, String httpBaseUrl, String htmlBaseUrl, Boolean useHttpUrl)
		{
			int stringKey = 18;
			// Builds the complete document and keeps only its native context; the PdfDocument
			// wrapper is not handed to the caller on this path.
			PdfContext pdfDocument = ConvertToPdfDocument(url, html, httpBaseUrl, htmlBaseUrl, useHttpUrl).nativeDocument;
			try
			{
				// Any save failure is rethrown as DradaVexPdfException with the original message
				// formatted into the text.
				pdfDocument.save(outputStream);
			}
			catch (Exception ex)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), ex.Message));
			}
			finally
			{
				// The native document is always closed after saving, on success and on failure
				// alike.
				pdfDocument.close();
			}
		}

		/// <summary>
		/// Core conversion method that takes as input an URL or HTML string and returns as result a PdfDocument object
		/// </summary>
		/// <param name="url"></param>
		/// <param name="html"></param>
		/// <param name="httpBaseUrl"></param>
		/// <param name="htmlBaseUrl"></param>
		/// <param name="useHttpUrl"></param>
		/// <returns></returns>
		PdfDocument ConvertToPdfDocument(String url, String html, String httpBaseUrl, String htmlBaseUrl, Boolean useHttpUrl)
		{
			int stringKey = 6;

			// Cleared first so a failing run does not leave a previous conversion's info visible.
			_conversionInfo = null;

			// The PDF standard, color space and color profile are fixed when the native document
			// is constructed, mapped from the Document options.
			PdfContext pdfDocument = new PdfContext(PdfEnumMappings.ToStandardInfo(Document.PdfStandard),
				PdfEnumMappings.ToColorSpaceInfo(Document.ColorSpace), PdfEnumMappings.ToColorProfileInfo(Document.ColorProfile));

			// The public wrapper around the native context; the rest of the method configures it
			// through both pdfDocument and resultDocument.nativeDocument.
			PdfDocument resultDocument = PdfDocument.WrapNative(pdfDocument);

			// The license object is built from SerialNumber before any content is produced.
			pdfDocument.setLicense(ElementFactory.Create(SerialNumber));

			resultDocument.CloseExternalDocuments = Document.CloseAdditionalDocuments;

			int prevPageCount = 0;

			// Transparency rendering and the margins are set before the page setup, because the
			// margins are read back just below.
			pdfDocument.setRenderWithTransparency(Document.RenderWithTransparency);

			pdfDocument.setMargins(new ElementStyle(Document.Margins.Left, Document.Margins.Top,
				Document.Margins.Right, Document.Margins.Bottom));

			// setup the PDF page size and orientation
			ElementStyle pdfMargins = pdfDocument.getMargins();
			// The named page size is turned into a concrete size, which is applied together with
			// the orientation and the margins read back above.
			SizeF pdfPageSize = PageSizeConverter.GetPageSize(Document.PageSize);
			// Only Portrait maps to Alignment.Portrait; every other value maps to Landscape.
			Alignment pageOrientation = Document.PageOrientation == PdfPageOrientation.Portrait ? Alignment.Portrait : Alignment.Landscape;
			pdfDocument.setPageSizeAndOrientation(pdfPageSize, pageOrientation, pdfMargins);

			// The Compress option chooses between maximum compression and none, while stream
			// compression is switched on in every case.
			pdfDocument.setCompressionMode(Document.Compress ? CompressionMode.Maximum : CompressionMode.None);
			pdfDocument.setCanvasOption(CanvasOption.Default);
			pdfDocument.setCompressStreams(true);
			pdfDocument.setImagesCompression(Document.ImagesCompression);

			// setup the viewer preferences
			pdfDocument.getViewerPreferences().setHideToolbar(Document.Viewer.HideToolbar);
			// The viewer preferences are copied one to one from Document.Viewer; enum values go
			// through PdfEnumMappings.
			pdfDocument.getViewerPreferences().setHideMenuBar(Document.Viewer.HideMenuBar);
			pdfDocument.getViewerPreferences().setHideWindowUI(Document.Viewer.HideWindowUI);
			pdfDocument.getViewerPreferences().setFitWindow(Document.Viewer.FitWindow);
			pdfDocument.getViewerPreferences().setCenterWindow(Document.Viewer.CenterWindow);
			pdfDocument.getViewerPreferences().setDisplayDocTitle(Document.Viewer.DisplayDocTitle);
			// The full-screen exit mode, page layout, page mode and reading order need mapping to
			// the native enums.
			pdfDocument.getViewerPreferences().setExitFullScreenMode(PdfEnumMappings.ToFullScreenExitModeInfo(Document.Viewer.ExitFullScreenPageMode));
			pdfDocument.getViewerPreferences().setPageLayout(PdfEnumMappings.ToPageLayoutInfo(Document.Viewer.PageLayout));
			pdfDocument.getViewerPreferences().setPageMode(PdfEnumMappings.ToPageModeInfo(Document.Viewer.PageMode));
			pdfDocument.getViewerPreferences().setReadingOrder(PdfEnumMappings.ToReadingOrderInfo(Document.Viewer.Direction));

			// setup the security
			if (Document.Security.IsEnabled())
			{
				// These permission, algorithm and password settings are applied only when
				// Document.Security.IsEnabled() returns true; otherwise none of them reach the
				// native document.
				pdfDocument.getSecurity().allowAssembling(Document.Security.AllowAssembling);
				pdfDocument.getSecurity().allowCopyContent(Document.Security.AllowCopyContent);
				pdfDocument.getSecurity().allowEditAnnotations(Document.Security.AllowEditAnnotations);
				pdfDocument.getSecurity().allowEditContent(Document.Security.AllowEditContent);
				pdfDocument.getSecurity().allowEditForms(Document.Security.AllowFormFilling);
				pdfDocument.getSecurity().allowPrint(Document.Security.AllowPrinting);

				// Only RC4 selects ElementAnchor.RC4; any other encryption mode gives AES.
				pdfDocument.getSecurity().setEncryptionAlgorithm(Document.Security.EncryptionMode == PdfEncryptionMode.RC4 ? ElementAnchor.RC4 : ElementAnchor.AES);
				// An encryption level not listed below falls back to High, the same as choosing
				// High explicitly.
				switch (Document.Security.EncryptionLevel)
				{
					case PdfEncryptionLevel.Low:
						pdfDocument.getSecurity().setEncryptionLevel(EncryptionLevelKind.Low);
						break;
					case PdfEncryptionLevel.High:
						pdfDocument.getSecurity().setEncryptionLevel(EncryptionLevelKind.High);
						break;
					case PdfEncryptionLevel.VeryHigh:
						pdfDocument.getSecurity().setEncryptionLevel(EncryptionLevelKind.VeryHigh);
						break;
					default:
						pdfDocument.getSecurity().setEncryptionLevel(EncryptionLevelKind.High);
						break;
				}

				// High-resolution printing, accessibility copying and both passwords are set after
				// the algorithm and the level.
				pdfDocument.getSecurity().allowAdvPrint(Document.Security.AllowHighResolutionPrinting);
				pdfDocument.getSecurity().allowCopyAccessibilityContent(Document.Security.AllowCopyAccessibilityContent);
				pdfDocument.getSecurity().setPermissionsPassword(Document.Security.PermissionsPassword);
				pdfDocument.getSecurity().setOpenPassword(Document.Security.OpenPassword);
			}

			// setup the HTML converter
			RenderContext htmlViewer = pdfDocument.getHtmlViewer();
			// Hyperlinks and external hyperlinks are always enabled, while HTTP link and internal
			// link conversion follow the Document options below.
			htmlViewer.enableHyperlinks = true;
			htmlViewer.enableExternalHyperlinks = true;
			htmlViewer.imagesSelectionMethod = DrawFlags.Auto;
			htmlViewer.debugMode = true;
			// The inverse of ImagesCutAllowed: when images may not be cut, the viewer is told to
			// avoid cutting them.
			htmlViewer.avoidImagesCut = !Document.ImagesCutAllowed;
			htmlViewer.fontEmbedding = Document.FontEmbedding;
			htmlViewer.enableHttpLinks = Document.ConvertHttpLinks;
			htmlViewer.liveExcludedElements = Document.LiveExcludedElements;
			htmlViewer.retrieveExcludedElements = RetrieveExcludedElements;
			htmlViewer.enableInternalLinks = Document.ConvertInternalLinks;
			htmlViewer.detectTables = true;
			// New table and table-row handlers are created for each conversion.
			htmlViewer.tableEvent = new PaintHandler();
			htmlViewer.tableRowEvent = new PathReader();
			htmlViewer.splitImages = true;
			htmlViewer.fitWindow = false;
			htmlViewer.spaceBefore = 0;
			htmlViewer.spaceAfter = 0;
			htmlViewer.enableHyphenation = true;
			htmlViewer.hyphenLimit = 75;
			htmlViewer.hyphenMinWordSize = 100;
			htmlViewer.enableSvgFonts = true;
			htmlViewer.enableWebFonts = true;
			htmlViewer.silentCopySelect = true;
			// Top and bottom padding come from the options; the bottom padding is also used in the
			// height calculations further down.
			htmlViewer.topPadding = Document.TopPadding;
			htmlViewer.bottomPadding = Document.BottomPadding;
			// Automatic sizing is switched on for tables, rows and cells in every conversion.
			htmlViewer.options.autoSizeTables = true;
			htmlViewer.options.autoSizeRows = true;
			htmlViewer.options.autoSizeCells = true;
			// The stacked repetition of thead and tfoot follows the options, while the right to
			// repeat them at all is given to HtmlToImage below.
			htmlViewer.repeatTheadStacked = Document.RepeatTheadStacked;
			htmlViewer.repeatTfootStacked = Document.RepeatTfootStacked;

			// setup the browser engine that builds the HTML document				
			HtmlToImage htmlToImage = new HtmlToImage();
			// A fresh HtmlToImage engine is built for every conversion and receives its settings
			// from this converter and from Document, so no engine state carries over from one run
			// to the next.
			htmlToImage.BrowserWidth = this.BrowserWidth;
			htmlToImage.BrowserHeight = this.BrowserHeight;
			htmlToImage.BrowserZoom = this.BrowserZoom;
			htmlToImage.DefaultCharset = this.DefaultCharset;
			htmlToImage.SerialNumber = this.SerialNumber;
			htmlToImage.TrimToBrowserWidth = this.TrimToBrowserWidth;
			htmlToImage.MaxBrowserHeight = this.MaxBrowserHeight;
			htmlToImage.MinBrowserHeight = this.MinBrowserHeight;
			htmlToImage.StartBrowserHeight = this.StartBrowserHeight;
			htmlToImage.MaxImageTileHeight = this.MaxImageTileHeight;
			htmlToImage.RunJavaScript = this.RunJavaScript;
			htmlToImage.Transform3DEnabled = this.Transform3DEnabled;
			htmlToImage.WebGLEnabled = this.WebGLEnabled;
			htmlToImage.AcceleratedCanvasEnabled = this.AcceleratedCanvasEnabled;
			htmlToImage.LocalStorageEnabled = this.LocalStorageEnabled;
			htmlToImage.LocalFilesLoadEnabled = this.LocalFilesLoadEnabled;
			htmlToImage.StopSlowScripts = this.StopSlowScripts;
			// Credentials are copied field by field into the engine's own Authentication and
			// Impersonation objects.
			htmlToImage.Authentication.Username = this.Authentication.Username;
			htmlToImage.Authentication.Password = this.Authentication.Password;
			htmlToImage.Authentication.UseCurrentUserCredentials = this.Authentication.UseCurrentUserCredentials;
			htmlToImage.Impersonation.ImpersonateCurrentUser = this.Impersonation.ImpersonateCurrentUser;
			htmlToImage.Impersonation.Username = this.Impersonation.Username;
			htmlToImage.Impersonation.UserDomain = this.Impersonation.UserDomain;
			htmlToImage.Impersonation.Password = this.Impersonation.Password;
			htmlToImage.Impersonation.AutoLogon = this.Impersonation.AutoLogon;
			htmlToImage.WaitBeforeConvert = this.WaitBeforeConvert;
			htmlToImage.ManualTriggerWaitBeforeConvert = this.ManualTriggerWaitBeforeConvert;
			htmlToImage.TriggerMode = this.TriggerMode;
			htmlToImage.HtmlLoadedTimeout = this.HtmlLoadedTimeout;
			// Headers, cookies and POST fields are passed through setter methods rather than by
			// assignment.
			htmlToImage.SetHttpHeaders(this.HttpHeaders);
			htmlToImage.RepeatHttpHeaders = this.RepeatHttpHeaders;
			htmlToImage.SetHttpCookies(this.HttpCookies);
			htmlToImage.SetHttpPostFields(this.HttpPostFields);
			htmlToImage.LivePdfForm = Document.AutoPdfForm.AutoCreatePdfForm; 
			// SSL errors are never ignored and LangsEnabled is always false here, whatever the
			// options say.
			htmlToImage.IgnoreSslErrors = false;
			htmlToImage.LangsEnabled = false;
			// depFilePath comes from the base class and is passed through unchanged.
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
			// Proxy settings are copied field by field, including the list of excluded hosts.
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
			htmlToImage.ImagesCutAllowed = Document.ImagesCutAllowed;
			htmlToImage.BreakInsideAvoidHtmlElements = Document.BreakInsideAvoidHtmlElements;
			htmlToImage.BreakBeforeHtmlElements = Document.BreakBeforeHtmlElements;
			htmlToImage.BreakAfterHtmlElements = Document.BreakAfterHtmlElements;
			htmlToImage.BrowserUserAgent = this.BrowserUserAgent;

			// Stays -1 until drawHtmlImages reports the first page that holds HTML content.
			int firstPageIndex = -1;
			RectangleF lastPageRect = RectangleF.Empty;
			// Filled by drawHtmlImages; the region loop near the end of the method reads it after
			// the try block.
			RectangleF[] pageRects = null;
			// pdfHtmlScale starts at 1 and keeps that value when the HTML width is zero.
			float htmlWidth = 0, htmlHeight = 0, pdfHtmlHeight = 0, pdfHtmlWidth = 0,
				pdfHtmlScale = 1, clientHeight = 0, clientWidth = 0;
			Image[] images = null;
			Size[] imagesSizes = null;
			HtmlImageResult[] htmlImageResults = null;
			Hashtable imageAreas = null;
			HtmlDocumentHeader htmlDocumentHeader = null;
			// Empty here; AddTableOfContents fills it with the selected element info.
			HtmlElementInfoCollection htmlInfo = new HtmlElementInfoCollection();
			// Records that acquiring the slot failed, so the final cleanup does not release a slot
			// that was never taken.
			bool converterSyncError = false;

			try
			{
				// Blocks until one of the shared conversion slots is free. If waiting throws, the
				// conversion still runs, but without a slot.
				ConverterSync.WaitOne();
			}
			catch
			{
				converterSyncError = true;
			}

			// The options object keeps a reference to the document being built from this point on.
			Document.documentHandle = resultDocument;

			try
			{
				HtmlSection htmlSection = null;

				// load and layout the HTML
				if (useHttpUrl)
					htmlImageResults = htmlToImage.ConvertUrlToImageResults(url, out htmlSection, out imageAreas);
				else
					htmlImageResults = htmlToImage.ConvertHtmlToImageResults(html, httpBaseUrl, htmlBaseUrl, out htmlSection, out imageAreas);

				// Image areas found during rendering go to the viewer, and the link area table
				// starts empty for every conversion.
				htmlViewer.imageAreas = imageAreas;
				htmlViewer.linkAreas = new Hashtable();

				// These three arrays run in parallel with htmlImageResults, so index i refers to
				// the same rendered tile in each of them.
				images = new Image[htmlImageResults.Length];
				imagesSizes = new Size[htmlImageResults.Length];
				SequenceGroup[] imageSequences = new SequenceGroup[htmlImageResults.Length];
				for (int i = 0; i < images.Length; i++)
				{
					images[i] = htmlImageResults[i].GetImage();
					imagesSizes[i] = new Size(htmlImageResults[i].GetWidth(), htmlImageResults[i].GetHeight());
					imageSequences[i] = htmlImageResults[i].GetSequences();
				}

				// The tile sequences are stored in the viewer options together with the graphics,
				// masking and outline settings.
				htmlViewer.options.imageSequences = imageSequences;
				htmlViewer.options.highResolutionGraphics = Document.HighResolutionGraphics;
				htmlViewer.options.displayMaskedImages = Document.DisplayMaskedImages;
				htmlViewer.options.hierarchicalOutlines = Document.Outlines.HierarchicalOutlines;
				// The header is created even without an html section, so the metadata checks below
				// then find only null fields and set nothing.
				htmlDocumentHeader = new HtmlDocumentHeader();

				// Title, keywords, description, subject and author are read from the rendered page
				// when it is available.
				if (htmlSection != null)
				{
					htmlDocumentHeader.Title = htmlSection.GetTitle();
					htmlDocumentHeader.Keywords = htmlSection.GetKeywords();
					htmlDocumentHeader.Description = htmlSection.GetDescription();
					htmlDocumentHeader.Subject = htmlSection.GetSubject();
					htmlDocumentHeader.Author = htmlSection.GetAuthor();
				}

				// set the document properties from HTML
				if (htmlDocumentHeader.Title != null && htmlDocumentHeader.Title != string.Empty)
					pdfDocument.getDocumentInfo().setTitle(htmlDocumentHeader.Title);
				// Both the description and the subject go to the PDF subject; when both are
				// present, the subject wins because it is set later.
				if (htmlDocumentHeader.Description != null && htmlDocumentHeader.Description != string.Empty)
					pdfDocument.getDocumentInfo().setSubject(htmlDocumentHeader.Description);
				if (htmlDocumentHeader.Keywords != null && htmlDocumentHeader.Keywords != string.Empty)
					pdfDocument.getDocumentInfo().setKeywords(htmlDocumentHeader.Keywords);
				if (htmlDocumentHeader.Subject != null && htmlDocumentHeader.Subject != string.Empty)
					pdfDocument.getDocumentInfo().setSubject(htmlDocumentHeader.Subject);
				if (htmlDocumentHeader.Author != null && htmlDocumentHeader.Author != string.Empty)
					pdfDocument.getDocumentInfo().setAuthor(htmlDocumentHeader.Author);

				// The producer is always set, whatever the HTML or the options contain.
				pdfDocument.getDocumentInfo().setProducer(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));

				// set the document properties from the document options
				if (Document.Properties.Author != null && Document.Properties.Author != string.Empty)
					pdfDocument.getDocumentInfo().setAuthor(Document.Properties.Author);
				// The option properties, from the Author check above through Title, are applied
				// after the HTML metadata, so a non-empty option replaces the page's value. For
				// example, an HTML title "A" with Properties.Title "B" gives the title "B".
				if (Document.Properties.Keywords != null && Document.Properties.Keywords != string.Empty)
					pdfDocument.getDocumentInfo().setKeywords(Document.Properties.Keywords);
				if (Document.Properties.Subject != null && Document.Properties.Subject != string.Empty)
					pdfDocument.getDocumentInfo().setSubject(Document.Properties.Subject);
				if (Document.Properties.Title != null && Document.Properties.Title != string.Empty)
					pdfDocument.getDocumentInfo().setTitle(Document.Properties.Title);

				// DateTime.MinValue, the default of an unset DateTime, means no date was chosen,
				// and the engine's creation date is then left as it is.
				DateTime creationDate = Document.Properties.CreationDate;
				if (creationDate.CompareTo(DateTime.MinValue) != 0)
					pdfDocument.getDocumentInfo().setCreationDate(Document.Properties.CreationDate);

				// These client sizes are read again after the page may have been resized and the
				// header and footer added.
				clientHeight = pdfDocument.getPageSetup().getClientHeight();
				clientWidth = pdfDocument.getPageSetup().getClientWidth();
				// The viewer keeps the html section; AddTableOfContents later depends on it for
				// form fields, the table of contents and selected elements.
				htmlViewer.htmlSection = htmlSection;

				// A rendering that produced no tiles ends the conversion here, before any page is
				// drawn; the finally block still disposes the results and releases the slot.
				if (images == null || images.Length == 0)
				{
					if (useHttpUrl)
						throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));

					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
				}

				// compute the size of the HTML content
				Size firstImageSize = imagesSizes[0];
				// Stays at the origin in postcard mode; otherwise it is replaced by DestX and
				// DestY below.
				PointF pdfDestPoint = PointF.Empty;
				SizeF pdfDestSize;
				// The tiles are stacked vertically, so the width comes from the first tile and the
				// height is their sum. For example, tiles of 1024×3000 and 1024×1200 give a width
				// of 1024 and a height of 4200 pixels.
				htmlWidth = firstImageSize.Width;
				htmlHeight = 0;
				for (int i = 0; i < images.Length; i++)
					htmlHeight += imagesSizes[i].Height;

				// Pixel sizes are converted to PDF units at the drawer's resolution; these values
				// drive all the fitting below.
				pdfHtmlHeight = pdfDocument.getPageSetup().getDrawer().convertFrom(htmlHeight, LayoutSettings.Pixel,
					pdfDocument.getPageSetup().getDrawer().getResolution());
				pdfHtmlWidth = pdfDocument.getPageSetup().getDrawer().convertFrom(htmlWidth, LayoutSettings.Pixel,
					pdfDocument.getPageSetup().getDrawer().getResolution());

				// Pixel sizes are rounded to the nearest integer by adding 0.5 and truncating, so
				// 1023.6 becomes 1024.
				if (HtmlLoadedEvent != null)
					HtmlLoadedEvent(new HtmlLoadedParams((int)(htmlWidth + 0.5), (int)(htmlHeight + 0.5), pdfHtmlWidth, pdfHtmlHeight));

				// Set only by the page-width resize branch; it later decides how the destination
				// width is computed.
				bool pageResized = false;
				if (Document.PostCardMode)
				{
					// in postcard mode the page is sized to the HTML content
					float pageWidth = pdfHtmlWidth;
					// In postcard mode the page takes the size of the content, with one extra unit
					// of height.
					float pageHeight = pdfHtmlHeight + 1f;

					if (Document.FitPageWidth)
					{
						// The content is scaled to the client width when it is wider, or when it
						// is narrower and ForceFitPageWidth is set.
						if (pdfHtmlWidth > pdfDocument.getPageSetup().getClientWidth() ||
							(Document.ForceFitPageWidth && pdfHtmlWidth < pdfDocument.getPageSetup().getClientWidth()))
						{
							// The height keeps the aspect ratio. For example, content of 800×1600
							// with a client width of 500 becomes 500 wide with a page height of
							// 1600×0.625+1 = 1001 before margins are added.
							pageHeight = pdfHtmlHeight * (pdfDocument.getPageSetup().getClientWidth() / pdfHtmlWidth) + 1f;
							pageWidth = pdfDocument.getPageSetup().getClientWidth();
						}
					}

					// Margins are added to both dimensions, and the height also gains the bottom
					// padding and any enabled header and footer.
					pageWidth += Document.Margins.Left + Document.Margins.Right;
					pageHeight += Document.Margins.Top + Document.Margins.Bottom + Document.BottomPadding;

					if (Document.Header.Enabled)
						pageHeight += Document.Header.Height;
					if (Document.Footer.Enabled)
						pageHeight += Document.Footer.Height;

					// Pagination is off, so the content goes onto a single page sized to fit it.
					htmlViewer.paginate = false;
					pdfDocument.getPageSetup().setPageSize(new SizeF(pageWidth, pageHeight));
				}
				else if (!Document.FitPageWidth && !Document.FitPageHeight && Document.ResizePageWidth)
				{
					// resize the page width to the HTML content width
					float pdfImageWidth = pdfDocument.getPageSetup().getDrawer().convertFrom(firstImageSize.Width, LayoutSettings.Pixel,
						pdfDocument.getPageSetup().getDrawer().getResolution());
					// Used only when neither fit option is set: the page width becomes DestX +
					// content width + both margins, and the height is kept. For example, 10 + 700
					// + 20 + 20 = 750.
					AnnotationParent pageSetup = pdfDocument.getPageSetup();
					float pageWidth = Document.DestX + pdfImageWidth + Document.Margins.Left + Document.Margins.Right;
					pdfPageSize = pdfDocument.getPageSetup().getPageSize();
					pageSetup.setPageSize(new SizeF(pageWidth, pdfPageSize.Height));
					pageResized = true;
				}

				// create the header and footer
				resultDocument.nativeDocument.creationLevel++;
				// The creation level is raised around header and footer creation and lowered in
				// finally, so an exception cannot leave it raised.
				try
				{
					// The header and footer are created after any page resize, because their
					// canvases take the current client width.
					if (Document.Header.Enabled)
						CreateHeader(resultDocument);
					if (Document.Footer.Enabled)
						CreateFooter(resultDocument);
				}
				finally
				{
					resultDocument.nativeDocument.creationLevel--;
				}

				// add the documents that are placed before the HTML
				foreach (ArrayList additionalDocument in Document.additionalDocumentsBefore)
				{
					// Each entry is an ArrayList holding the source, showHeader, showFooter and
					// repeatCanvases in that order; the casts throw if an entry has a different
					// shape.
					object documentSource = additionalDocument[0];
					bool showHeader = (bool)additionalDocument[1];
					bool showFooter = (bool)additionalDocument[2];
					bool repeatCanvases = (bool)additionalDocument[3];
					PdfDocument pdfObject = null;

					// A PdfDocument is used as it is, a string is opened as a file path and a
					// Stream is read; any other source type is skipped without an error.
					if (documentSource is PdfDocument)
						pdfObject = documentSource as PdfDocument;
					else if (documentSource is string)
						pdfObject = PdfDocument.FromFile(documentSource as string);
					else if (documentSource is Stream)
					{
						Stream documentStream = documentSource as Stream;
						// A seekable stream is rewound so that a stream reused or already read is
						// loaded from its start.
						if (documentStream.CanSeek)
							documentStream.Position = 0;
						pdfObject = PdfDocument.FromStream(documentStream);
					}

					if (pdfObject != null)
					{
						// Each document is inserted after the ones already added, so they keep
						// their order, and prevPageCount ends as the number of pages in front of
						// the HTML.
						resultDocument.AddDocument(prevPageCount, pdfObject, showHeader, showFooter, repeatCanvases);
						prevPageCount += pdfObject.Pages.Count;
					}
				}

				// compute the destination of the HTML content in the PDF page
				clientHeight = pdfDocument.getPageSetup().getClientHeight();
				clientWidth = pdfDocument.getPageSetup().getClientWidth();
				// The first tile's width in PDF units, which the fit-width branch compares with
				// the destination width.
				float pdfFirstImageWidth = pdfDocument.getPageSetup().getDrawer().convertFrom(firstImageSize.Width, LayoutSettings.Pixel,
					pdfDocument.getPageSetup().getDrawer().getResolution());
				// Postcard mode keeps the full client width and the origin as the destination.
				float pdfDestWidth = clientWidth;
				float pdfDestHeight = 0;
				bool autoDestHeight = false;

				if (!Document.PostCardMode)
				{
					// DestX, DestY and DestHeight from the options apply only outside postcard
					// mode.
					pdfDestPoint = new PointF(Document.DestX, Document.DestY);
					pdfDestHeight = Document.DestHeight;

					// After a page resize DestWidth is ignored and the content fills the client
					// width to the right of DestX.
					if (pageResized)
						pdfDestWidth = clientWidth - Document.DestX;
					else
					{
						pdfDestWidth = Document.DestWidth;
						// A DestWidth of zero or less means automatic: the client width minus
						// DestX.
						if (Document.DestWidth <= 0)
							pdfDestWidth = clientWidth - Document.DestX;
					}

					// The width is kept at least 1, because the scale ratios below divide by it.
					if (pdfDestWidth <= 0)
						pdfDestWidth = 1;

					// FitPageHeight without a DestHeight uses the space from DestY to the bottom
					// of the client area, minus the bottom padding. A result of zero or less
					// becomes 0, which turns off the fit-height branches below.
					if (Document.FitPageHeight && Document.DestHeight <= 0)
					{
						pdfDestHeight = clientHeight - Document.DestY - Document.BottomPadding;
						autoDestHeight = true;
						if (pdfDestHeight <= 0)
							pdfDestHeight = 0;
					}
				}

				// The content keeps its natural size unless one of the fitting branches below
				// changes it.
				pdfDestSize = new SizeF(pdfHtmlWidth, pdfHtmlHeight);

				if (pdfDestHeight > 0 && Document.FitPageWidth && Document.FitPageHeight)
				{
					// Pagination stays on only when an explicit DestHeight was given; an automatic
					// height keeps the content on one page.
					htmlViewer.paginate = !autoDestHeight;

					if (pdfHtmlWidth > pdfDestWidth || pdfHtmlHeight > pdfDestHeight)
					{
						if (pdfHtmlWidth > pdfDestWidth && pdfHtmlHeight > pdfDestHeight)
						{
							// When the content is too large in both dimensions, the larger ratio
							// wins so that both fit. For example, 1000×3000 into 500×700 gives
							// max(3001/700 ≈ 4.287, 2) and a size of about 233×700.
							float scale = Math.Max((pdfHtmlHeight + 1f) / pdfDestHeight, pdfHtmlWidth / pdfDestWidth);
							pdfDestSize = new SizeF(pdfHtmlWidth / scale, pdfHtmlHeight / scale);
						}
						else if (pdfHtmlWidth > pdfDestWidth)
						{
							// Only the width is too large, so both dimensions are divided by the
							// width ratio.
							float scale = pdfHtmlWidth / pdfDestWidth;
							pdfDestSize = new SizeF(pdfHtmlWidth / scale, pdfHtmlHeight / scale);
						}
						else
						{
							// Only the height is too large; the extra unit keeps the scaled height
							// just below the destination height.
							float scale = (pdfHtmlHeight + 1f) / pdfDestHeight;
							pdfDestSize = new SizeF(pdfHtmlWidth / scale, pdfHtmlHeight / scale);
						}
					}
					else if (Document.ForceFitPageWidth)
					{
						// Content smaller in both dimensions is enlarged by the smaller ratio. For
						// example, 200×100 into 500×700 gives min(7, 500/201 ≈ 2.49) and a size of
						// about 497×249.
						float scale = Math.Min(pdfDestHeight / pdfHtmlHeight, pdfDestWidth / (pdfHtmlWidth + 1f));
						pdfDestSize = new SizeF(pdfHtmlWidth * scale, pdfHtmlHeight * scale);
					}
				}
				else if (pdfDestHeight > 0 && Document.FitPageHeight)
				{
					htmlViewer.paginate = !autoDestHeight;

					if (pdfHtmlHeight > pdfDestHeight)
					{
						// With only FitPageHeight set, content that is too tall shrinks to the
						// destination height and the width follows the same ratio.
						float scale = (pdfHtmlHeight + 1f) / pdfDestHeight;
						pdfDestSize = new SizeF(pdfHtmlWidth / scale, pdfHtmlHeight / scale);
					}
				}
				else if (Document.FitPageWidth)
				{
					// With only FitPageWidth set, the first tile's width is compared: it shrinks
					// when wider, or grows when narrower and ForceFitPageWidth is set.
					if (pdfFirstImageWidth > pdfDestWidth ||
						(Document.ForceFitPageWidth && pdfFirstImageWidth < pdfDestWidth))
					{
						// The height follows the first tile's height-to-width ratio. For example,
						// a 1200×3000 tile into a width of 600 gives 600×1500.
						pdfDestSize = new SizeF(pdfDestWidth, (float)firstImageSize.Height / (float)firstImageSize.Width * pdfDestWidth);
					}
				}

				// -1 is passed when no destination height is set.
				float renderHeight = pdfDestHeight > 0 ? pdfDestHeight : -1f;
				// The rendered width never exceeds the destination width.
				float renderWidth = Math.Min(pdfDestSize.Width, pdfDestWidth);

				// The scale from natural to drawn width, used later for the form fields; it stays
				// 1 when the content has no width.
				if (pdfHtmlWidth > 0)
					pdfHtmlScale = pdfDestSize.Width / pdfHtmlWidth;

				pdfPageSize = pdfDocument.getPageSetup().getPageSize();
				// A page wider than 14400 units is rejected before anything is drawn.
				if (pdfPageSize.Width > 14400f)
					throw new DradaVexPdfException("Capture height must not exceed 14400 in postcard mode.");

				pdfPageSize = pdfDocument.getPageSetup().getPageSize();
				// The same 14400 limit applies to the page height.
				if (pdfPageSize.Height > 14400f)
					throw new DradaVexPdfException("Capture height must not exceed 14400 in postcard mode.");

				// draw the HTML images in the PDF pages
				PageEventRelay pageEventRelay = new PageEventRelay(this, resultDocument, htmlImageResults);
				// The relay is registered for four page callbacks before drawing, so the public
				// events and tile disposal happen while the pages are laid out.
				htmlViewer.pageEvents.add(new ClipPath(pageEventRelay.OnPageCreating));
				htmlViewer.pageEvents.add(new ClipRegion2(pageEventRelay.OnPageLayouting));
				htmlViewer.pageEvents.add(new ClipMask(pageEventRelay.OnPageLayoutingEnded));
				htmlViewer.pageEvents.add(new DisposeHandler(pageEventRelay.DisposePageHandle));
				try
				{
					// Lays the tiles onto PDF pages, creating pages as needed, and returns the
					// first page index, the last page's rectangle and one rectangle per page used.
					pdfDocument.getPageSetup().getDrawer().drawHtmlImages(pdfDestPoint, images, imagesSizes, pdfDestSize.Width,
						renderHeight, renderWidth, htmlViewer, RectangleF.Empty, out firstPageIndex, out lastPageRect, out pageRects);
				}
				catch
				{
					// Any failure while drawing is replaced by a DradaVexPdfException, and the
					// original exception is not kept.
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new object[0]));
				}
				finally
				{
					htmlViewer.pageEvents.remove(new ClipPath(pageEventRelay.OnPageCreating));
					htmlViewer.pageEvents.remove(new ClipRegion2(pageEventRelay.OnPageLayouting));
					htmlViewer.pageEvents.remove(new ClipMask(pageEventRelay.OnPageLayoutingEnded));
					htmlViewer.pageEvents.remove(new DisposeHandler(pageEventRelay.DisposePageHandle));
				}
			}
			finally
			{
				// The nested try/finally makes the slot release run even if disposing a result
				// throws.
				try
				{
					// clean-up
					if (htmlImageResults != null)
					{
						for (int i = 0; i < htmlImageResults.Length; i++)
						{
							// The null check is needed because DisposePageHandle may already have
							// disposed and cleared entries during drawing.
							if (htmlImageResults[i] != null)
							{
								htmlImageResults[i].Dispose();
								htmlImageResults[i] = null;
							}
						}
					}
				}
				finally
				{
					// Releases only a slot that WaitOne actually took.
					if (!converterSyncError)
					{
						// Exceptions from Release are swallowed so that cleanup cannot hide the
						// conversion's own outcome.
						try { ConverterSync.Release(); }
						catch { }
					}
				}
			}

			// Runs after the slot has been released, so the table of contents and the appended
			// documents are not counted against the parallel limit.
			int tocPageCount = 0;
			// The table of contents is inserted at prevPageCount, which is where the HTML begins,
			// and firstPageIndex is shifted by the number of pages it adds.
			AddTableOfContents(htmlInfo, htmlViewer, resultDocument, pdfHtmlScale, ref prevPageCount, ref firstPageIndex, ref tocPageCount);

			// build the PDF regions of the HTML content
			PdfPageRegion[] pdfRegions = new PdfPageRegion[pageRects.Length];
			for (int i = 0; i < pageRects.Length; i++)
			{
				int pageIndex = i + prevPageCount + tocPageCount;
				pdfRegions[i] = new PdfPageRegion(pageIndex, pageIndex >= 0 ? resultDocument.Pages[pageIndex] : null, pageRects[i]);
			}

			// Assigned only here, at the end of a conversion that did not throw.
			_conversionInfo = new HtmlConversionInfo(htmlDocumentHeader, htmlInfo, pdfRegions);

			return resultDocument;
		}

		/// <summary>
		/// Creates the form fields, the table of contents and the selected elements info, 
		/// then adds the documents that are placed after the HTML
		/// </summary>
		void AddTableOfContents(HtmlElementInfoCollection htmlInfo, RenderContext htmlViewer, PdfDocument document, float pdfHtmlScale,
			ref int tocPageIndex, ref int htmlPageIndex, ref int tocPageCount)
		{
			int stringKey = 1;

			// Form fields, the table of contents and selected elements all need the html section;
			// the documents after the HTML are appended in either case.
			if (htmlViewer.htmlSection != null)
			{
				// Form fields are placed with the same scale that was applied to the drawn HTML.
				FormFieldBuilder.CreateFormFields(document, htmlViewer.htmlSection, Document.AutoPdfForm, pdfHtmlScale);

				ArrayList entryIndices;
				// The first build is a sizing pass with no pages counted for the table of
				// contents; it returns an empty string when there are no entries.
				string tocHtml = BuildTableOfContentsHtml(htmlViewer.htmlSection, document.Pages.Count, tocPageIndex, 0, true, out entryIndices);
				if (tocHtml != null && tocHtml.Length > 0)
				{
					// The first HTML page, after the documents placed before, supplies the size,
					// margins and orientation of the table of contents pages.
					PdfPage tocPositionPage = document.Pages[tocPageIndex];
					int estimatedPageCount = 0;
					// In postcard mode the HTML page is as tall as its content, so the height
					// comes from the configured page size instead.
					PdfPageSize tocPageSize = new PdfPageSize(tocPositionPage.Size.Width,
						Document.PostCardMode ? Document.PageSize.Height : tocPositionPage.Size.Height);

					PdfPageOrientation tocOrientation;
					// In postcard mode the orientation is derived from the chosen dimensions, and
					// landscape is used when the width is greater.
					if (Document.PostCardMode)
						tocOrientation = tocPageSize.Width > tocPageSize.Height ? PdfPageOrientation.Landscape : PdfPageOrientation.Portrait;
					else
						tocOrientation = tocPositionPage.Orientation;

					PdfDocumentMargins tocMargins = tocPositionPage.Margins;

					// measure the number of pages of the table of contents
					if (Document.TableOfContents.AddPageNumbers && !Document.TableOfContents.ExclusivePageNumbering)
					{
						// A scratch document measures how many pages the placeholder table needs.
						// This is done only when page numbers are shown and count the contents
						// pages, and the document is closed in finally.
						PdfDocument measureDocument = new PdfDocument();
						try
						{
							PdfPage measurePage = measureDocument.AddPage(tocPageSize, tocMargins, tocOrientation);

							// Header and footer canvases are added so the measuring pages have the
							// same usable height as the real ones.
							if (Document.TableOfContents.DisplayHeader && document.Header != null)
								measureDocument.CreateHeaderCanvas(document.Header.Height);
							if (Document.TableOfContents.DisplayFooter && document.Footer != null)
								measureDocument.CreateFooterCanvas(document.Footer.Height);

							PdfHtml measureHtml = new PdfHtml(tocHtml, null);
							// The table width is TableWidth when positive, otherwise BrowserWidth,
							// and never less than 600. For example, TableWidth 0 with BrowserWidth
							// 1024 gives 1024, and TableWidth 400 gives 600.
							measureHtml.BrowserWidth = Math.Max(Document.TableOfContents.TableWidth > 0 ? Document.TableOfContents.TableWidth : BrowserWidth, 600);
							measureHtml.ForceFitDestWidth = true;
							measurePage.Layout(measureHtml);

							// The measured page count becomes the offset added to every page
							// number in the second build.
							estimatedPageCount = measureDocument.Pages.Count;
						}
						finally
						{
							measureDocument.Close();
						}
					}

					string finalTocHtml = tocHtml;
					// The second build replaces the placeholders with real page numbers that
					// include the estimated contents pages.
					if (Document.TableOfContents.AddPageNumbers && !Document.TableOfContents.ExclusivePageNumbering)
						finalTocHtml = BuildTableOfContentsHtml(htmlViewer.htmlSection, document.Pages.Count, tocPageIndex, estimatedPageCount, false, out entryIndices);

					if (finalTocHtml != null && finalTocHtml.Length > 0)
					{
						// layout the table of contents
						PdfPage tocPage = document.AddPageAtIndex(tocPageIndex, tocPageSize, tocMargins, tocOrientation);
						PdfHtml tocPdfHtml = new PdfHtml(finalTocHtml, null);
						tocPdfHtml.BrowserWidth = Math.Max(Document.TableOfContents.TableWidth <= 0 ? BrowserWidth : Document.TableOfContents.TableWidth, 600);
						// The table starts on new pages, and OnTocPageCreating is attached only
						// for this layout, so it does not fire for other pages.
						tocPdfHtml.ForceNewPdfPages = true;
						tocPdfHtml.ForceFitDestWidth = true;
						tocPdfHtml.PageCreatingEvent += new PdfPageCreatingDelegate(OnTocPageCreating);
						try
						{
							tocPage.Layout(tocPdfHtml);
						}
						finally
						{
							tocPdfHtml.PageCreatingEvent -= new PdfPageCreatingDelegate(OnTocPageCreating);
						}

						// The number of pages the table actually used, taken from its layout
						// regions.
						tocPageCount = tocPdfHtml.ConversionInfo.PdfRegions.Length;

						// add the missing pages to keep the page numbers valid
						if (Document.TableOfContents.AddPageNumbers && tocPageCount < estimatedPageCount)
						{
							// Blank pages are added when the table came out shorter than
							// estimated, so the printed numbers stay right. For example, an
							// estimate of 3 with 2 pages used inserts one page at tocPageIndex + 2
							// and sets the count to 3.
							for (int i = tocPageCount; i < estimatedPageCount; i++)
								document.AddPageAtIndex(tocPageIndex + tocPageCount, tocPageSize, tocMargins, tocOrientation);
							tocPageCount = estimatedPageCount;
						}

						if (Document.TableOfContents.ExclusivePageNumbering)
						{
							for (int i = 0; i < document.RepeatCanvases.Count; i++)
							{
								// With exclusive numbering, every repeating canvas has its
								// numbering shifted back past the pages before the HTML. For
								// example, tocPageIndex 2 with 1 contents page adds -2 to
								// FirstPageNumber and -3 to AdjustPageCount.
								document.RepeatCanvases[i].FirstPageNumber += -tocPageIndex - tocPageCount + 1;
								document.RepeatCanvases[i].AdjustPageCount += -tocPageIndex - tocPageCount;
							}
						}

						// create the links from the table of contents entries
						for (int i = 0; i < entryIndices.Count; i++)
						{
							// Each entry index was written into its row by
							// BuildTableOfContentsHtml, so the formatted ID finds that row's
							// element; entries with no matching row are skipped.
							int entryIndex = (int)entryIndices[i];
							HtmlElementInfo entryInfo = tocPdfHtml.ConversionInfo.SelectedHtmlElementsInfo.FindElementByCollectID(
								string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), entryIndex));
							if (entryInfo == null)
								continue;

							CanvasElement3 tocEntry = (CanvasElement3)htmlViewer.htmlSection.GetTocEntries().GetByIndex(entryIndex);
							// The target page is the entry's page index shifted by the inserted
							// contents pages, which lie in front of all HTML pages.
							PdfDestination destination = new PdfDestination(document.Pages[tocEntry.GetPageIndex() + tocPageCount], tocEntry.GetLocation());
							// An entry that spans several regions gets one link on each of them.
							for (int j = 0; j < entryInfo.PdfRegions.Length; j++)
							{
								PdfPageRegion region = entryInfo.PdfRegions[j];
								document.CreatePdfLink(document.Pages[region.PageIndex], region.Rectangle, destination);
							}
						}

						// The options object records where the table of contents was placed and
						// how many pages it has.
						Document.TableOfContents.tocPageIndex = tocPageIndex;
						Document.TableOfContents.tocPageCount = tocPageCount;
					}
				}

				// build the selected HTML elements info
				if (htmlViewer.htmlSection.GetSelectedElements() != null)
				{
					// For each selected element, Items holds page indices and Subitems the
					// rectangles, paired by position; elements with no items are skipped.
					for (int i = 0; i < htmlViewer.htmlSection.GetSelectedElements().Count; i++)
					{
						CanvasItem selectedElement = (CanvasItem)htmlViewer.htmlSection.GetSelectedElements().GetByIndex(i);
						if (selectedElement.Items().Count == 0)
							continue;

						PdfPageRegion[] elementRegions = new PdfPageRegion[selectedElement.Items().Count];
						for (int j = 0; j < selectedElement.Items().Count; j++)
						{
							// Shifted by the contents pages, which were inserted after the element
							// positions were recorded.
							int pageIndex = (int)selectedElement.Items()[j] + tocPageCount;
							elementRegions[j] = new PdfPageRegion(pageIndex, pageIndex >= 0 ? document.Pages[pageIndex] : null,
								(RectangleF)selectedElement.Subitems()[j]);
						}

						// The element's text, name, regions, link, title, key, prefix, suffix and
						// attributes are wrapped into an HtmlElementInfo.
						HtmlElementInfo elementInfo = new HtmlElementInfo(selectedElement.Text(), selectedElement.Name(), elementRegions,
							selectedElement.Prefix(), selectedElement.Href(), selectedElement.Title(), selectedElement.Key(),
							selectedElement.Suffix(), selectedElement.Attributes());
						htmlInfo.AddElement(elementInfo);
					}
				}
			}

			// add the documents that are placed after the HTML
			foreach (ArrayList additionalDocument in Document.additionalDocumentsAfter)
			{
				// The entries have the same four-item shape as the documents placed before the
				// HTML, but each one is appended at the end.
				object documentSource = additionalDocument[0];
				bool showHeader = (bool)additionalDocument[1];
				bool showFooter = (bool)additionalDocument[2];
				bool repeatCanvases = (bool)additionalDocument[3];
				PdfDocument pdfObject = null;

				if (documentSource is PdfDocument)
					pdfObject = documentSource as PdfDocument;
				else if (documentSource is string)
					pdfObject = PdfDocument.FromFile(documentSource as string);
				else if (documentSource is Stream)
				{
					Stream documentStream = documentSource as Stream;
					// A seekable stream is rewound before loading, as with the documents placed
					// before the HTML.
					if (documentStream.CanSeek)
						documentStream.Position = 0;
					pdfObject = PdfDocument.FromStream(documentStream);
				}

				if (pdfObject != null)
					document.AddDocument(pdfObject, showHeader, showFooter, repeatCanvases);
			}

			// The caller's first HTML page index moves forward by the number of contents pages
			// inserted before it.
			htmlPageIndex = htmlPageIndex + tocPageCount;
		}

		/// <summary>
		/// Sets the header, footer and background of the table of contents pages
		/// </summary>
		void OnTocPageCreating(PdfPageCreatingParams eventParams)
		{
			// Header and footer are shown on contents pages only when they are enabled and
			// exclusive numbering is off.
			eventParams.PdfPage.DisplayHeader = Document.TableOfContents.DisplayHeader && !Document.TableOfContents.ExclusivePageNumbering;
			eventParams.PdfPage.DisplayFooter = Document.TableOfContents.DisplayFooter && !Document.TableOfContents.ExclusivePageNumbering;

			Color backgroundColor = Document.TableOfContents.BackgroundColor;
			// An empty background color means the page gets no background rectangle.
			if (backgroundColor.IsEmpty)
				return;

			// The background covers the whole drawable area and is laid out as each contents page
			// is created.
			PdfRectangle background = new PdfRectangle(0f, 0f, eventParams.PdfPage.DrawableRectangle.Width,
				eventParams.PdfPage.DrawableRectangle.Height);
			background.BackColor = (PdfColor)Document.TableOfContents.BackgroundColor;
			eventParams.PdfPage.Layout(background);
		}

		/// <summary>
		/// Builds the HTML code of the table of contents
		/// </summary>
		string BuildTableOfContentsHtml(HtmlSection htmlSection, int pageCount, int tocPageIndex, int tocPageCount, bool sizingPass,
			out ArrayList entryIndices)
		{
			int stringKey = 18;

			// Always a new list, so the caller gets an empty list when there are no entries.
			entryIndices = new ArrayList();
			SortedList tocEntries = htmlSection.GetTocEntries();
			if (tocEntries.Count == 0)
				return string.Empty;

			// A stack of open levels turns the entry levels into nesting depths. For example,
			// levels 1, 2, 3, 2 give depths 1, 2, 3 and 2, because the last entry pops 3 and 2
			// before it is pushed.
			Stack levels = new Stack();

			string tableStyle = RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey);
			// The default table style is replaced by the option only when the option is non-empty.
			if (Document.TableOfContents.TableStyle != null && Document.TableOfContents.TableStyle.Length > 0)
				tableStyle = Document.TableOfContents.TableStyle;

			// The width follows the same rule as the measuring layout: TableWidth or BrowserWidth,
			// but at least 600.
			string tableHtml = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), tableStyle,
				Math.Max(Document.TableOfContents.TableWidth > 0 ? Document.TableOfContents.TableWidth : BrowserWidth, 600));
			string tableEndHtml = RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey);
			StringBuilder tocHtml = new StringBuilder(tableHtml);
			tocHtml.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new object[0]);

			// A title row is written only when a title is set, with its own style when one is
			// given.
			if (Document.TableOfContents.TableTitle != null && Document.TableOfContents.TableTitle.Length > 0)
			{
				string titleStyle = RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey);
				if (Document.TableOfContents.TableTitleStyle != null && Document.TableOfContents.TableTitleStyle.Length > 0)
					titleStyle = Document.TableOfContents.TableTitleStyle;

				tocHtml.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), titleStyle, Document.TableOfContents.TableTitle);
			}

			// The placeholder is one digit longer than the page count. For example, 87 pages give
			// "999", which reserves room for real numbers in the sizing pass.
			int pageNumberPlaceholderLength = pageCount.ToString().Length + 1;

			for (int i = 0; i < tocEntries.Count; i++)
			{
				CanvasElement3 tocEntry = (CanvasElement3)tocEntries.GetByIndex(i);
				// Entries without a page are left out of the table and out of entryIndices.
				if (tocEntry.GetPageIndex() < 0)
					continue;

				// Closed levels are popped until the top of the stack is lower than the current
				// entry's level.
				while (levels.Count > 0 && tocEntry.GetLevel() <= (uint)levels.Peek())
					levels.Pop();

				levels.Push(tocEntry.GetLevel());
				int depth = levels.Count;
				// Row and page number styles are looked up by the computed depth.
				string levelStyle = (string)Document.TableOfContents.levelStyles[depth];
				string pageNumberStyle = (string)Document.TableOfContents.pageNumberStyles[depth];

				tocHtml.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new object[0]);
				tocHtml.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new object[0]);

				// Depth minus one copies of the indent fragment are written before the entry.
				for (int k = 0; k < depth - 1; k++)
					tocHtml.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new object[0]);

				if (Document.TableOfContents.AddPageNumbers)
				{
					string pageNumberText = string.Empty;
					// The sizing pass writes placeholders, except under exclusive numbering, where
					// the real numbers are used.
					if (sizingPass && !Document.TableOfContents.ExclusivePageNumbering)
					{
						pageNumberText = new string('9', pageNumberPlaceholderLength);
					}
					else
					{
						int pageNumber;
						// Exclusive numbering counts from the contents position: FirstPageIndex 0,
						// entry page 5 and tocPageIndex 2 give 4. Otherwise the contents pages are
						// added: 0 + 5 + 1 + 2 pages gives 8.
						if (Document.TableOfContents.ExclusivePageNumbering)
							pageNumber = Document.TableOfContents.FirstPageIndex + tocEntry.GetPageIndex() - tocPageIndex + 1;
						else
							pageNumber = Document.TableOfContents.FirstPageIndex + tocEntry.GetPageIndex() + 1 + tocPageCount;

						pageNumberText = pageNumber.ToString();
					}

					// The entry index i is written into the row; AddTableOfContents uses it to
					// find the row and attach the link.
					tocHtml.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey),
						new object[] { 7 - depth, levelStyle, i, tocEntry.GetText(), pageNumberStyle, pageNumberText });
				}
				else
				{
					// The row without page numbers takes the same index so that links can still be
					// created.
					tocHtml.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey),
						new object[] { 9 - depth, levelStyle, i, tocEntry.GetText() });
				}

				tocHtml.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new object[0]);
				tocHtml.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new object[0]);
				tocHtml.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new object[0]);
				// The recorded index is the entry's position in tocEntries, skipped entries
				// included, so it matches GetByIndex in the caller.
				entryIndices.Add(i);
			}

			tocHtml.AppendLine(tableEndHtml);
			return tocHtml.ToString();
		}

		/// <summary>
		/// Creates the header of the PDF document
		/// </summary>
		void CreateHeader(PdfDocument document)
		{
			int stringKey = 1;

			// A null document is rejected before any canvas is created.
			if (document == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));

			PdfContext nativeDocument = document.nativeDocument;
			// The canvas is as wide as the client area when it is created and as tall as the
			// configured header, and it is registered as the document's header.
			RepeatingCanvas2 headerCanvas = nativeDocument.getRepeatingCanvases().createCanvas(
				new SizeF(nativeDocument.getPageSetup().getClientWidth(), Document.Header.Height));
			nativeDocument.getRepeatingCanvases().setHeader(headerCanvas);
			headerCanvas.SetCorner(DockingModeKind.Top);
			headerCanvas.SetHidden(true);
			// The header's first page number minus one and its AdjustPageCount are stored on the
			// canvas as its offsets.
			headerCanvas.SetHorizontalOffset(Document.Header.FirstPageNumber - 1);
			headerCanvas.SetVerticalOffset(Document.Header.AdjustPageCount);

			Color backgroundColor = Document.Header.BackgroundColor;
			// A background fill covering the whole canvas is drawn only when a color is set,
			// before the layout objects.
			if (!backgroundColor.IsEmpty)
			{
				RenderContext backgroundState = headerCanvas.Content().createGraphicsState();
				backgroundState.setFillColor(PdfColor2.FromColor(Document.Header.BackgroundColor));
				headerCanvas.Content().fillRectangle(new PointF(0f, 0f),
					new SizeF(headerCanvas.Size().Width, headerCanvas.Size().Height), backgroundState);
			}

			// Null entries are skipped, and the others are laid out into the document's header in
			// list order.
			foreach (PdfObject headerObject in Document.Header.layoutObjects)
			{
				if (headerObject != null)
					headerObject.LayoutObject(document.Header);
			}
		}

		/// <summary>
		/// Creates the footer of the PDF document
		/// </summary>
		void CreateFooter(PdfDocument document)
		{
			int stringKey = 14;

			// A null document is rejected before any canvas is created.
			if (document == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));

			PdfContext nativeDocument = document.nativeDocument;
			// The footer mirrors the header: it is as wide as the client area and docked at the
			// bottom, with the footer's own height and numbering.
			RepeatingCanvas2 footerCanvas = nativeDocument.getRepeatingCanvases().createCanvas(
				new SizeF(nativeDocument.getPageSetup().getClientWidth(), Document.Footer.Height));
			nativeDocument.getRepeatingCanvases().setFooter(footerCanvas);
			footerCanvas.SetCorner(DockingModeKind.Bottom);
			footerCanvas.SetHidden(true);
			footerCanvas.SetHorizontalOffset(Document.Footer.FirstPageNumber - 1);
			footerCanvas.SetVerticalOffset(Document.Footer.AdjustPageCount);

			// The background is drawn only when a color is set, under the footer's layout objects.
			Color backgroundColor = Document.Footer.BackgroundColor;
			if (!backgroundColor.IsEmpty)
			{
				RenderContext backgroundState = footerCanvas.Content().createGraphicsState();
				backgroundState.setFillColor(PdfColor2.FromColor(Document.Footer.BackgroundColor));
				footerCanvas.Content().fillRectangle(new PointF(0f, 0f),
					new SizeF(footerCanvas.Size().Width, footerCanvas.Size().Height), backgroundState);
			}

			foreach (PdfObject footerObject in Document.Footer.layoutObjects)
			{
				// Null footer objects are skipped, and the others are laid out into the document's
				// footer.
				if (footerObject != null)
					footerObject.LayoutObject(document.Footer);
			}
		}
		#endregion

		/// <summary>
		/// Forwards the page events of the layout engine to the converter events
		/// </summary>
		private class PageEventRelay
		{
			private PdfDocument document;
			private HtmlToPdf converter;
			/// <summary>
			/// The same array the conversion disposes in its finally block, so entries cleared here
			/// are skipped there.
			/// </summary>
			private HtmlImageResult[] htmlImageResults;

			public PageEventRelay(HtmlToPdf converter, PdfDocument document, HtmlImageResult[] htmlImageResults)
			{
				this.converter = converter;
				this.document = document;
				this.htmlImageResults = htmlImageResults;
			}

			public void OnPageLayouting(LayoutBox layoutBox)
			{
				// Without subscribers no parameter object is built.
				if (converter.PageLayoutingEvent == null)
					return;

				// The box's column is used as the page index; a negative value yields a null page.
				PdfPage page = layoutBox.Column() >= 0 ? document.Pages[layoutBox.Column()] : null;
				PdfPageLayoutingParams eventParams = new PdfPageLayoutingParams(page, layoutBox.Column(), layoutBox.Bounds(), layoutBox.Row());
				converter.PageLayoutingEvent(eventParams);
			}

			public void OnPageLayoutingEnded(ImageRegion region)
			{
				// Returns at once when no handler is attached.
				if (converter.PageLayoutingEndedEvent == null)
					return;

				// A negative page index yields a null page in the parameters.
				PdfPage page = region.PageIndex() >= 0 ? document.Pages[region.PageIndex()] : null;
				PdfPageLayoutingEndedParams eventParams = new PdfPageLayoutingEndedParams(page, region.PageIndex(), region.Bounds(), region.Offset());
				converter.PageLayoutingEndedEvent(eventParams);
			}

			public void OnPageCreating(RenderState state)
			{
				Color backgroundColor = converter.Document.BackgroundColor;
				// The page background is drawn for every created page with a valid index, whether
				// or not anyone subscribes, and before the public event, so a handler draws on top
				// of it.
				if (!backgroundColor.IsEmpty && state.Level() >= 0)
				{
					PdfPage page = document.Pages[state.Level()];
					PdfRectangle background = new PdfRectangle(0f, 0f, page.DrawableRectangle.Width, page.DrawableRectangle.Height);
					background.BackColor = (PdfColor)converter.Document.BackgroundColor;
					page.Layout(background);
				}

				if (converter.PageCreatingEvent == null)
					return;

				PdfPage createdPage = state.Level() >= 0 ? document.Pages[state.Level()] : null;
				PdfPageCreatingParams eventParams = new PdfPageCreatingParams(createdPage, state.Level(), state.IsVisible());
				converter.PageCreatingEvent(eventParams);
				// A handler that sets CancelConversion passes the request back to the layout
				// engine through the state.
				state.SetCancelConversion(eventParams.CancelConversion);
			}

			public void DisposePageHandle(ValueHolder holder)
			{
				// Releases a tile as soon as the layout engine reports it done; out-of-range or
				// already cleared entries are ignored.
				int index = holder.Value();
				if (htmlImageResults == null || index >= htmlImageResults.Length || htmlImageResults[index] == null)
					return;

				htmlImageResults[index].Dispose();
				// Clearing the entry keeps the final cleanup from disposing it a second time.
				htmlImageResults[index] = null;
			}
		}
	}
}
