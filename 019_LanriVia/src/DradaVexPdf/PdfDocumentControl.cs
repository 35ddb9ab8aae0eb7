using System;
using System.Drawing;
using System.IO;
using System.Collections;

namespace DradaVexPdf
{
	/// <summary>
	/// Contains properties to control the creation of a PDF document different than explicitly setting properties and methods of the other objects of the library
	/// </summary>
	public class PdfDocumentControl
	{
		// Private fields

		// Standard of the document
		private PdfStandard standard;
		// The color space of the document
		private PdfColorSpace colorSpace;
		// Size of the pages in the document
		private PdfPageSize pageSize = PdfPageSize.A4;
		// Page orientation
		private PdfPageOrientation pageOrientation;
		// Margins of the pages in the document
		private PdfMargins margins;
        // The limit x coordinate of the destination PDF for the generated PDF content
        private float destX = 0;
        // The limit y coordinate of the destination PDF for the generated PDF content
        private float destY = 0;
        // The width of the destination PDF for the generated PDF content
        private float destWidth = -1;
        // The height of the destination PDF for the generated PDF content
        private float destHeight = -1;
        // The top padding inside each page, from the page limits
        private float topPadding = 0;
        // The bottom padding inside each page, from the page limits
        private float bottomPadding = 0;
		// Header of the document
		private PdfHeader header;
		// Footer of the docuemnt
		private PdfFooter footer;
		// Properties of the document
		private PdfProperties pdfProperties;
		// Viewer of the document
		private PdfViewer pdfViewer;
		// Automatic generation of document outlines object
		private PdfAutoOutlines autoOutlines;
		// Automatic generation of table of contents object
		private PdfTableOfContents tableOfContents;
		// Document encryption properties
		private PdfSecurity security;
		// Automatic generation of interactive form objects
		private AutoPdfForm autoPdfForm;
		// Close additional documents after output
		private bool closeAdditionalDocuments = true;
		// Compress text and images
		private bool compress = true;
		// Images compression level
		private int imagesCompression = 8;
		// Resize page width to fit the content
		private bool resizePageWidth = true;
		// Fit page width
		private bool fitPageWidth = true;
		// Fit page height
		private bool fitPageHeight = false;
		// Forced fit page width
		private bool forceFitPageWidth = false;
		// Allow image to be cut between pages
		private bool imagesCutAllowed = true;
		// HTML elements that are not allowed to be cut between pages
		private string[] breakInsideAvoidHtmlElements;
		// HTML elements that should allow a break before, if the element doesn't fit on the current page
		private string[] breakBeforeHtmlElements;
		// HTML elements that should allow a break after, if the element doesn't fit on the current page
		private string[] breakAfterHtmlElements;
		// Post card mode enabled/disabled
		private bool postCardMode = false;
		// Convert HTTP links enabled/disabled
		private  bool convertHttpLinks = true;
		// Live Excluded Elements enabled/disabled
		private bool liveExcludedElements = false;
		// Convert Internal PDF Links for Html content
		private bool convertInternalLinks = true;
		// Font Embedding enabled/disabled
		private bool fontEmbedding = true;
		// Strict ISO rendering
		private bool scrictIsoRendering = true;
		// High resolution graphics
		private bool highResolutionGraphics = true;
		// Render original content images with transparency
		private bool renderImagesWithTransparency = true;
		// Scale images
		private bool scaleImages = false;
		// Display masked images
		private bool displayMaskedImages = false;
		// Render with transparency
		private bool renderWithTransparency = true;
		// The specified ICC profile for the generated PDF
		private PdfColorProfile colorProfile = PdfColorProfile.Custom;
		// The list of pdf documents to be inserted before
		internal ArrayList pendingInsertions = new ArrayList();
		// The list of pdf documents to be appended
		internal ArrayList pendingAppends = new ArrayList();
		// The PDF document object saved by the conversion
		internal PdfDocument documentObject;
        // Repeat table header for new pages
        private bool repeatTheadAllowed = true;
        // Repeat table footer for new pages
        private bool repeatTfootAllowed = true;
        // Repeat table header for new pages after a Break Tag
        private bool repeatTheadStacked = true;
        // Repeat table footer for new pages after a Break Tag
        private bool repeatTfootStacked = true;
		// Background color of the generated PDF
		private Color backgroundColor = Color.Empty;


		/// <summary>
		/// Constructor for PdfDocumentControl
		/// </summary>
		public PdfDocumentControl()
		{
			// Create objects
			margins = new PdfMargins();
			// Every sub-object is created here and the matching properties have no setter. Callers
			// can therefore never get null from Header, Footer, Properties, Viewer, Outlines,
			// TableOfContents, Security or AutoPdfForm.
			header = new PdfHeader();
			footer = new PdfFooter();
			pdfProperties = new PdfProperties();
			pdfViewer = new PdfViewer();
			autoOutlines = new PdfAutoOutlines();
			tableOfContents = new PdfTableOfContents();
			security = new PdfSecurity();
			autoPdfForm = new AutoPdfForm();
		}

		#region Public Object Methods

		/// <summary>
		/// Insert a PDF document at the beginning of the PDF being generated with the possibility to apply the header and footer of the current document and apply them also to the first page or not
		/// </summary>
		/// <param name="pdfDocument">PDF document object</param>
		/// <param name="applyHeaderFooter">True to apply header and footer of the current document to the inserted PDF document, false otherwise</param>
		/// <param name="applyHeaderInFirstPage">True to apply header of the current document to the first page of the inserted PDF document, false otherwise</param>
		/// <param name="applyFooterInFirstPage">True to apply footer of the current document to the first page of the inserted PDF document, false otherwise</param>
		public void InsertPdfDocumentBefore(PdfDocument pdfDocument, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{	
			// A null document is ignored with no error, so no entry with an empty source slot ever
			// reaches the queue. Each call that gets past this check adds exactly one entry.
			// Queuing the same document twice places it twice.
			if(pdfDocument == null)
				return;
			
			// Each pending insertion is a four-item list in a fixed order: the source, then
			// applyHeaderFooter, applyHeaderInFirstPage and applyFooterInFirstPage. Whatever reads
			// pendingInsertions relies on that order, so changing it here means changing it in the
			// reader too.
			ArrayList insertPdfDocument = new ArrayList();
			insertPdfDocument.Add(pdfDocument);
			insertPdfDocument.Add(applyHeaderFooter);
			insertPdfDocument.Add(applyHeaderInFirstPage);
			insertPdfDocument.Add(applyFooterInFirstPage);
			pendingInsertions.Add(insertPdfDocument);
		}

		/// <summary>
		///  Insert a PDF document at the beginning of the PDF being generated with the possibility to apply the header and footer of the current document and apply them also to the first page or not
		/// </summary>
		///<param name="pdfFile">Path to a PDF file to be loaded</param>
		/// <param name="applyHeaderFooter">True to apply header and footer of the current document to the inserted PDF document, false otherwise</param>
		/// <param name="applyHeaderInFirstPage">True to apply header of the current document to the first page of the inserted PDF document, false otherwise</param>
		/// <param name="applyFooterInFirstPage">True to apply footer of the current document to the first page of the inserted PDF document, false otherwise</param>
		public void InsertPdfFileBefore(string pdfFile, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{	
			// A null path is ignored with no error. An empty string is not filtered out and is
			// queued like any other path.
			if(pdfFile == null)
				return;
			
			// The source here is a path string, not a PdfDocument, in the same four-slot layout.
			// Whatever reads the queue has to tell strings, streams and documents apart by their
			// runtime type.
			ArrayList insertPdfDocument = new ArrayList();
			insertPdfDocument.Add(pdfFile);
			insertPdfDocument.Add(applyHeaderFooter);
			insertPdfDocument.Add(applyHeaderInFirstPage);
			insertPdfDocument.Add(applyFooterInFirstPage);
			pendingInsertions.Add(insertPdfDocument);
		}

		/// <summary>
		/// Insert a PDF document at the beginning of the PDF being generated with the possibility to apply the header and footer of the current document and apply them also to the first page or not
		/// </summary>
		/// <param name="pdfStream">Stream containing a PDF document</param>
		/// <param name="applyHeaderFooter">True to apply header and footer of the current document to the inserted PDF document, false otherwise</param>
		/// <param name="applyHeaderInFirstPage">True to apply header of the current document to the first page of the inserted PDF document, false otherwise</param>
		/// <param name="applyFooterInFirstPage">True to apply footer of the current document to the first page of the inserted PDF document, false otherwise</param>
		public void InsertPdfStreamBefore(Stream pdfStream, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{	
			// A null stream is ignored with no error, the same way as the other insert and append
			// methods.
			if(pdfStream == null)
				return;
			
			// The source is stored as the Stream itself, not as a copy of its bytes. The stream
			// therefore has to stay open and readable until the queued documents are consumed.
			ArrayList insertPdfDocument = new ArrayList();
			insertPdfDocument.Add(pdfStream);
			insertPdfDocument.Add(applyHeaderFooter);
			insertPdfDocument.Add(applyHeaderInFirstPage);
			insertPdfDocument.Add(applyFooterInFirstPage);
			pendingInsertions.Add(insertPdfDocument);
		}

		/// <summary>
		/// Appends a PDF document at the end of the PDF being generated with the possibility to apply the header and footer of the current document and apply them also to the first page or not.
		/// </summary>
		/// <param name="pdfDocument">PDF document object to append to the end of the generated PDF</param>
		/// <param name="applyHeaderFooter">True to apply header and footer of the current document to the appended PDF document, false otherwise</param>
		/// <param name="applyHeaderInFirstPage">True to apply header of the current document to the first page of the appended PDF document, false otherwise</param>
		/// <param name="applyFooterInFirstPage">True to apply footer of the current document to the first page of the appended PDF document, false otherwise</param>
		public void AppendPdfDocument(PdfDocument pdfDocument, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{	
			// A null document is ignored with no error. Entries stay in the order they were added.
			if(pdfDocument == null)
				return;
			
			// Appends use the same four-item layout as insertions: source, applyHeaderFooter,
			// applyHeaderInFirstPage, applyFooterInFirstPage. The readers of both queues can share
			// one way of unpacking an entry.
			ArrayList appendPdfDocument = new ArrayList();
			appendPdfDocument.Add(pdfDocument);
			appendPdfDocument.Add(applyHeaderFooter);
			appendPdfDocument.Add(applyHeaderInFirstPage);
			appendPdfDocument.Add(applyFooterInFirstPage);
			pendingAppends.Add(appendPdfDocument);
		}

		/// <summary>
		/// Appends a PDF document at the end of the PDF being generated with the possibility to apply the header and footer of the current document and apply them also to the first page or not.
		/// </summary>
		/// <param name="pdfFile">Path to a PDF file to be loaded</param>
		/// <param name="applyHeaderFooter">True to apply header and footer of the current document to the appended PDF document, false otherwise</param>
		/// <param name="applyHeaderInFirstPage">True to apply header of the current document to the first page of the appended PDF document, false otherwise</param>
		/// <param name="applyFooterInFirstPage">True to apply footer of the current document to the first page of the appended PDF document, false otherwise</param>
		public void AppendPdfFile(string pdfFile, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{	
			// A null path is ignored with no error. An empty string passes this check.
			if(pdfFile == null)
				return;
			
			// The path is stored as given and not checked here. A missing or unreadable file will
			// not fail until the queue is processed.
			ArrayList appendPdfDocument = new ArrayList();
			appendPdfDocument.Add(pdfFile);
			appendPdfDocument.Add(applyHeaderFooter);
			appendPdfDocument.Add(applyHeaderInFirstPage);
			appendPdfDocument.Add(applyFooterInFirstPage);
			pendingAppends.Add(appendPdfDocument);
		}

		/// <summary>
		/// Appends a PDF document at the end of the PDF being generated with the possibility to apply the header and footer of the current document and apply them also to the first page or not.
		/// </summary>
		/// <param name="pdfStream">Stream containing a PDF document</param>
		/// <param name="applyHeaderFooter">True to apply header and footer of the current document to the appended PDF document, false otherwise</param>
		/// <param name="applyHeaderInFirstPage">True to apply header of the current document to the first page of the appended PDF document, false otherwise</param>
		/// <param name="applyFooterInFirstPage">True to apply footer of the current document to the first page of the appended PDF document, false otherwise</param>
		public void AppendPdfStream(Stream pdfStream, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{	
			// A null stream is ignored with no error. Only non-null sources enter pendingAppends.
			if(pdfStream == null)
				return;
			
			// Only the stream reference goes into the queue, so the caller must not dispose it
			// before the append is carried out.
			ArrayList appendPdfDocument = new ArrayList();
			appendPdfDocument.Add(pdfStream);
			appendPdfDocument.Add(applyHeaderFooter);
			appendPdfDocument.Add(applyHeaderInFirstPage);
			appendPdfDocument.Add(applyFooterInFirstPage);
			pendingAppends.Add(appendPdfDocument);
		}

		/// <summary>
		/// Insert a PDF document at the beginning of the PDF being generated
		/// </summary>
		/// <param name="pdfDocument">PDF document object</param>
		public void InsertPdfDocumentBefore(PdfDocument pdfDocument)
		{
			// This short form passes false for all three flags, so the inserted document gets none
			// of this document's header or footer.
			InsertPdfDocumentBefore(pdfDocument, false, false, false);
		}

		/// <summary>
		/// Insert a PDF document at the beginning of the PDF being generated
		/// </summary>
		/// <param name="pdfFile">Path to a PDF file to be loaded</param>
		public void InsertPdfFileBefore(string pdfFile)
		{	
			// All three flags are false, so no header or footer is applied to the inserted file.
			InsertPdfFileBefore(pdfFile, false, false, false);
		}

		/// <summary>
		/// Insert a PDF document at the beginning of the PDF being generated
		/// </summary>
		/// <param name="pdfStream">Stream containing a PDF document</param>
		public void InsertPdfStreamBefore(Stream pdfStream)
		{	
			// All three flags are false, so the inserted stream gets no header or footer.
			InsertPdfStreamBefore(pdfStream, false, false, false);
		}
		
		/// <summary>
		/// Appends a PDF document at the end of the PDF being generated
		/// </summary>
		/// <param name="pdfDocument">PDF document object to append to the end of the generated PDF</param>
		public void AppendPdfDocument(PdfDocument pdfDocument)
		{	
			// All three flags are false, so no header or footer is applied to the appended
			// document.
			AppendPdfDocument(pdfDocument, false, false, false);
		}

		/// <summary>
		/// Appends a PDF document at the end of the PDF being generated
		/// </summary>
		/// <param name="pdfFile">Path to a PDF file to be loaded</param>
		public void AppendPdfFile(string pdfFile)
		{	
			// All three flags are false, so the appended file gets no header or footer.
			AppendPdfFile(pdfFile, false, false, false);
		}

		/// <summary>
		/// Appends a PDF document at the end of the PDF being generated
		/// </summary>
		/// <param name="pdfStream">Stream containing a PDF document</param>
		public void AppendPdfStream(Stream pdfStream)
		{	
			// All three flags are false, so no header or footer is applied to the appended stream.
			AppendPdfStream(pdfStream, false, false, false);
		}

		#endregion

		#region Public Object Properties

		/// <summary>
		/// Close additional documents after output (default: true)
		/// </summary>
		public bool CloseAdditionalDocuments
		{
			// This defaults to true. It only records the choice, and the code that consumes the
			// pending queues decides what closing means.
			get { return closeAdditionalDocuments; }
			set { closeAdditionalDocuments = value; }
		}

		/// <summary>
		/// Gets or sets the standard of the document 
		/// </summary>
		public PdfStandard PdfStandard
		{
			get { return standard; }
			set { standard = value; }
		}
		
		/// <summary>
		/// Gets or sets the color space of the document
		/// </summary>
		public PdfColorSpace ColorSpace
		{
			get { return colorSpace; }
			set { colorSpace = value; }
		}
		
		/// <summary>
		/// Gets or sets the size of the pages in the document
		/// </summary>
		public PdfPageSize PageSize
		{
			get { return pageSize; }
			set { pageSize = value; }
		}
		
		/// <summary>
		/// Gets or sets the orientation of the pages in the document
		/// </summary>
		public PdfPageOrientation PageOrientation
		{
			get { return pageOrientation; }
			set { pageOrientation = value; }
		}
		
		/// <summary>
		/// Gets or sets the document margins
		/// </summary>
		public PdfMargins Margins
		{
			get { return margins; }
			// Unlike the header and footer, Margins has a setter with no null check. Assigning
			// null replaces the instance created in the constructor.
			set { margins = value; }
		}
        /// <summary>
        /// Gets or sets the limit x coordinate of the destination PDF for the generated PDF content
        /// </summary>
        public float DestX
        {
            get { return destX; }
            set { destX = value; }
        }
        /// <summary>
        /// Gets or sets the limit y coordinate of the destination PDF for the generated PDF content
        /// </summary>
        public float DestY
        {
            get { return destY; }
            set { destY = value; }
        }
        /// <summary>
        /// Gets or sets the width of the destination PDF for the generated PDF content
        /// </summary>
        public float DestWidth
        {
            // The field starts at -1, which sets it apart from any real width set by a caller. A
            // negative value here should not be read as a real size.
            get { return destWidth; }
            set { destWidth = value; }
        }
        /// <summary>
        /// Gets or sets the height of the destination PDF for the generated PDF content
        /// </summary>
        public float DestHeight
        {
            // The field starts at -1, the same as DestWidth, which sets it apart from any real
            // height set by a caller.
            get { return destHeight; }
            set { destHeight = value; }
        }
        /// <summary>
        /// Gets or sets the top padding inside each page, from the page limits
        /// </summary>
        public float TopPadding
        {
            get { return topPadding; }
            set { topPadding = value; }
        }
        /// <summary>
        /// Gets or sets the bottom padding inside each page, from the page limits
        /// </summary>
        public float BottomPadding
        {
            get { return bottomPadding; }
            set { bottomPadding = value; }
        }
        /// <summary>
		/// Gets the header of the document
		/// </summary>
		public PdfHeader Header
		{
			get { return header; }
		}
		
		/// <summary>
		/// Gets the footer of the document
		/// </summary>
		public PdfFooter Footer
		{
			get { return footer; }
		}
		
		/// <summary>
		/// Gets the properties of the document
		/// </summary>
		public PdfProperties Properties
		{
			get { return pdfProperties; }
		}
		
		/// <summary>
		/// Gets the security properties of the document
		/// </summary>
		public PdfSecurity Security
		{
			get { return security; }
		}
		
		/// <summary>
		/// Gets the auto outlines object
		/// </summary>
		public PdfAutoOutlines Outlines
		{
			get { return autoOutlines; }
		}
		
		/// <summary>
		/// Gets the table of contents object
		/// </summary>
		public PdfTableOfContents TableOfContents
		{
			get { return tableOfContents; }
		}
		
		/// <summary>
		/// Gets the auto pdf form object
		/// </summary>
		public AutoPdfForm AutoPdfForm
		{
			get { return autoPdfForm; }
		}
		
		/// <summary>
		/// Gets the viewer of the document
		/// </summary>
		public PdfViewer Viewer
		{
			get { return pdfViewer; }
		}
		
		/// <summary>
		///  Gets or sets a value indicating whether document has to be compressed or not
		/// </summary>
		public bool Compress
		{
			get { return compress; }
			set { compress = value; }
		}
		
		/// <summary>
		/// Gets or sets a value between 0 (no compression) and 100 (best compression), indicating the level of compression for pages that contain embedded images
		/// </summary>
		public int ImagesCompression
		{
			get { return imagesCompression; }
			set
			{
				// Values out of range are clamped rather than rejected, so the stored level always
				// stays between 0 and 100. For example, setting -5 stores 0 and setting 250 stores
				// 100. The field starts at 8, which is already inside that range.
				if (value < 0)
					value = 0;
				else if (value > 100)
					value = 100;

				// This is reached only with a value already clamped into 0 to 100.
				imagesCompression = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether to resize the width of the PDF document to fit its content when printing an html. By default this value is true.
		/// </summary>
		public bool ResizePageWidth
		{
			get { return resizePageWidth; }
			set { resizePageWidth = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to fit the width of the PDF document in the available page if the width of the content exceeds the page width. By default this value is true.
		/// </summary>
		public bool FitPageWidth
		{
			get { return fitPageWidth; }
			set { fitPageWidth = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to fit the height of the PDF document in a single page (if possible). By default this value is false.
		/// </summary>
		public bool FitPageHeight
		{
			get { return fitPageHeight; }
			set { fitPageHeight = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to use forced fit page width if the page width is exceeded. By default this value is false.
		/// </summary>
		public bool ForceFitPageWidth
		{
			get { return forceFitPageWidth; }
			set { forceFitPageWidth = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating wether images can be cut between pages. By default this value is true.
		/// </summary>
		public bool ImagesCutAllowed
		{
			get { return imagesCutAllowed; }
			set { imagesCutAllowed = value; }
		}

		/// <summary>
		/// Gets or sets the array of html HtmlElements that should not be cut between pages.
		/// </summary>
		public string[] BreakInsideAvoidHtmlElements
		{
			// This array is null until a caller sets it, so readers must handle null as well as an
			// empty array.
			get { return breakInsideAvoidHtmlElements; }
			set { breakInsideAvoidHtmlElements = value; }
		}

		/// <summary>
		/// Gets or sets the array of html HtmlElements that should allow a break before, if the element doesn't fit on the current page
		/// </summary>
		public string[] BreakBeforeHtmlElements
		{
			// Null until set, and stored as the same array instance the caller passes in, not a
			// copy.
			get { return breakBeforeHtmlElements; }
			set { breakBeforeHtmlElements = value; }
		}

		/// <summary>
		/// Gets or sets the array of html HtmlElements that should allow a break after, if the element doesn't fit on the current page
		/// </summary>
		public string[] BreakAfterHtmlElements
		{
			// Null until set, and stored as the same array instance the caller passes in, not a
			// copy.
			get { return breakAfterHtmlElements; }
			set { breakAfterHtmlElements = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether document is post card
		/// </summary>
		public bool PostCardMode
		{
			get { return postCardMode; }
			set { postCardMode = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether HTTP links have to be converted
		/// </summary>
		public bool ConvertHttpLinks
		{
			get { return convertHttpLinks; }
			set { convertHttpLinks = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether excluded elements apply for live rendering
		/// </summary>
		public bool LiveExcludedElements
		{
			get { return liveExcludedElements; }
			set { liveExcludedElements = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether internal links have to be converted
		/// </summary>
		public bool ConvertInternalLinks
		{
			get { return convertInternalLinks; }
			set { convertInternalLinks = value; }
		}

        /// <summary>
        /// Gets or sets a value indicating whether fonts have to be embedded in a generated PDF
        /// </summary>
        public bool FontEmbedding
		{
			get { return fontEmbedding; }
			set { fontEmbedding = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether the application should use strict ISO rendering
		/// </summary>
		public bool ScrictIsoRendering
		{
			get { return scrictIsoRendering; }
			set { scrictIsoRendering = value; }
		}
        
        /// <summary>
        /// Gets or sets a value indicating whether the application should use higher resolution for graphics rendering
        /// </summary>
        public bool HighResolutionGraphics
		{
			get { return highResolutionGraphics; }
			set { highResolutionGraphics = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether images with transparency should be rendered in the generated PDF with transparency
		/// </summary>
		public bool RenderImagesWithTransparency
		{
			get { return renderImagesWithTransparency; }
			set { renderImagesWithTransparency = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether to scale the images. By default this value is false.
		/// </summary>
		public bool ScaleImages
		{
			get { return scaleImages; }
			set { scaleImages = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether to display masked images. By default this value is false.
		/// </summary>
		public bool DisplayMaskedImages
		{
			get { return displayMaskedImages; }
			set { displayMaskedImages = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether to render with transparency
		/// </summary>
		public bool RenderWithTransparency
		{
			get { return renderWithTransparency; }
			set { renderWithTransparency = value; }
		}
		
		/// <summary>
		/// Gets or sets the color profile for the generated PDF
		/// </summary>
		public PdfColorProfile ColorProfile
		{
			get { return colorProfile; }
			// The field starts as PdfColorProfile.Custom rather than the enum's zero default.
			set { colorProfile = value; }
		}

        /// <summary>
        /// Gets or sets the property that allows repetition of table header for new pages
        /// </summary>
        public bool RepeatTheadAllowed
        {
            get { return repeatTheadAllowed; }
            set { repeatTheadAllowed = value; }
        }

        /// <summary>
        /// Gets or sets the property that allows repetition of table footer for new pages
        /// </summary>
        public bool RepeatTfootAllowed
        {
            get { return repeatTfootAllowed; }
            set { repeatTfootAllowed = value; }
        }

        /// <summary>
        /// Gets or sets the property that allows repetition of table header when it has a break tag
        /// </summary>
        public bool RepeatTheadStacked
        {
            get { return repeatTheadStacked; }
            set { repeatTheadStacked = value; }
        }

        /// <summary>
        /// Gets or sets the property that allows repetition of table footer when it has a break tag
        /// </summary>
        public bool RepeatTfootStacked
        {
            get { return repeatTfootStacked; }
            set { repeatTfootStacked = value; }
        }
        /// <summary>
        /// Gets or sets the background color of the generated PDF
        /// </summary>
        public Color BackgroundColor
        {
            get { return backgroundColor; }
            // The field starts as Color.Empty, which is distinct from every named or ARGB color.
            set { backgroundColor = value; }
        }

		/// <summary>
		/// Gets the PDF document object saved by the conversion
		/// </summary>
		public PdfDocument PdfDocumentObject
		{
			// This is read-only here. Its value comes only from internal code that assigns
			// documentObject, and it stays null until that happens.
			get { return documentObject; }
		}

        #endregion

	}
}
