using System;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Win32.SafeHandles;
using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents a page of a PDF document
	/// </summary>
	public class PdfPage : PdfCanvas
	{
		internal CanvasContext backend;

		/// <summary>
		/// Gets the PDF Document that contains this page
		/// </summary>
		public PdfDocument Document
		{
			get
			{
				return ParentDocument;
			}
		} // Document
		/// <summary>
		/// Returns true for an external page
		/// </summary>
		public bool ExternalPage
		{
			get
			{
				if (backend is RepeatingCanvas6)
				{
					return ((RepeatingCanvas6)backend).GetVisible();
				}
				return false;
			}
		} // ExternalPage
		/// <summary>
		/// Gets the index of the page in the parent document pages collection or -1 if the page is not in that collection
		/// </summary>
		public int Index
		{
			get
			{
				return ParentDocument.Pages.IndexOf(this);
			}
		} // Index
		/// <summary>
		/// Gets the size (width and height in points) of this page
		/// </summary>
		public PdfPageSize Size
		{
			get
			{
				return new PdfPageSize(backend.GetBoxSize().Width, backend.GetBoxSize().Height);
			}
		} // Size
    /// <summary>
    /// Gets or sets the orientation of this page
    /// </summary>
    public PdfPageOrientation Orientation
    {
      get
      {
        return PdfEnumConverter.ToPublicPageOrientation(backend.GetMargins());
      }
      set
      {
        backend.SetMargins(PdfEnumConverter.ToInternalPageOrientation(value));
      }
    } // Orientation
    /// <summary>
    /// Gets or sets the rotation of this page
    /// </summary>
    public PdfPageRotation Rotation
		{
			get
			{
				return PdfEnumConverter.ToPublicPageRotation(backend.GetPageNumberElement());
			}
			set
			{
				backend.AddPageNumberElement(PdfEnumConverter.ToInternalPageRotation(value));
			}
		} // Rotation
		/// <summary>
		/// Gets the margins associated to this page
		/// </summary>
		public PdfDocumentMargins Margins
		{
			get
			{
				return new PdfDocumentMargins(backend.GetEventHub());
			}
		} // Margins
		/// <summary>
		/// Gets or sets if the document header is displayed at the top of this page
		/// </summary>
		public bool DisplayHeader
		{
			get
			{
				return !backend.GetShowOnFirstPage();
			}
			set
			{
				backend.SetShowOnFirstPage(!value);
			}
		} // DisplayHeader
		/// <summary>
		/// Gets or sets if the document footer is displayed at the bottom of this page
		/// </summary>
		public bool DisplayFooter
		{
			get
			{
				return !backend.GetShowOnLastPage();
			}
			set
			{
				backend.SetShowOnLastPage(!value);
			}
		} // DisplayFooter
		/// <summary>
    /// Creates a header canvas as wide as the drawable rectangle of this page and sets it as the header of this page
		/// </summary>
		/// <param name="height">Height of the canvas in the header</param>
		public PdfDocumentHeader CreateHeaderCanvas(float height)
		{
			PdfRepeatCanvas repeatCanvas = Document.CreateHeaderCanvas(DrawableRectangle.Width, height);
			Header = new PdfDocumentHeader(repeatCanvas.document, repeatCanvas.canvasCore);
			return Header;
		} // CreateHeaderCanvas
		/// <summary>
    /// Creates a footer canvas as wide as the drawable rectangle of this page and sets it as the footer of this page
		/// </summary>
		/// <param name="height">Height of the canvas in the footer</param>
		public PdfDocumentFooter CreateFooterCanvas(float height)
		{
			PdfRepeatCanvas repeatCanvas = Document.CreateFooterCanvas(DrawableRectangle.Width, height);
			Footer = new PdfDocumentFooter(repeatCanvas.document, repeatCanvas.canvasCore);
			return Footer;
		} // CreateFooterCanvas
		/// <summary>
    /// Gets or sets the header of this page
		/// </summary>
		public PdfDocumentHeader Header 
		{
			get
			{
				if (backend.GetTopAnchor() == null)
					return null;
        return new PdfDocumentHeader(document, backend.GetTopAnchor());
			}
			set
			{
        try
        {
          backend.SetTopAnchor(value.canvasCore);
        }
        catch
        {
          throw new DradaVexPdfException(
$@"Repeating header canvases or repeating footer canvases cannot be added to document and page headers or footers as shared canvases.<para></para> One repeating header canvas should be added to only one page header.
<para></para>Also one repeating footer canvas should be added to only one page footer.<para></para>Repeating header canvases and repeating footer canvases should be accessed only in Page.Layout, 
Page.LayoutingStarted or Page.LayoutingEnded events.");
        }
			}
		} // Header

		/// <summary>
    /// Gets or sets the footer of this page
		/// </summary>
		public PdfDocumentFooter Footer 
		{
			get
			{
				if (backend.GetBottomAnchor() == null)
					return null;
				return new PdfDocumentFooter(document, backend.GetBottomAnchor());
			}
			set
			{
        try
        {
          backend.SetBottomAnchor(value.canvasCore);
        }
        catch
        {
          throw new DradaVexPdfException(
$@"Repeating header canvases or repeating footer canvases cannot be added to document and page headers or footers as shared canvases.<para></para> One repeating header canvas should be added to only one page header.
<para></para>Also one repeating footer canvas should be added to only one page footer.<para></para>Repeating header canvases and repeating footer canvases should be accessed only in Page.Layout, 
Page.LayoutingStarted or Page.LayoutingEnded events.");
        }
			}
		} // Footer
    /// <summary>
    /// Lays out the given object in this page
    /// </summary>
    /// <param name="pdfObject">The object to layout (for example HtmlElement or HtmlToImage)</param>
    public override PdfLayoutInfo Layout(PdfObject pdfObject)
    {
      return pdfObject.LayoutObject(this);
    } // Layout

		#region Internals

		/// <summary>
		/// Class constructor
		/// </summary>
		private PdfPage()
			: base()
		{
		} // PdfPage

		/// <summary>
		/// Creates a PdfPage Object instance
		/// </summary>
		/// <param name="parentDocument">PDF document this page belongs to</param>
		/// <param name="backend">Internal canvas of the page</param>
		internal static PdfPage Create(PdfDocument parentDocument, CanvasContext backend)
		{
			PdfPage page = new PdfPage();
			page.document = parentDocument;
			page.backend = backend;
			page.nativeCanvas = backend.GetPainter();
			return page;
		} // Create
    #endregion

  } // PdfPage

	#region PdfPageCreating
	/// <summary>
	/// Provides data for PdfDocument.PageCreating event.
	/// Contains the event's sender object (the PDF document creating the new page).
	/// </summary>
	public class PdfPageCreatingParams
	{
		#region Members
		private int m_pageNumber = -1;
		private PdfPage m_pdfPage = null;
		private bool m_isNewPdfPage = true;
		private bool m_cancelConversion = false;
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new PdfPageCreatingParams with the provided values
		/// </summary>
		/// <param name="pdfPage">The new PDF page</param>
		/// <param name="pageNumber">Zero based page number of the new page</param>
		/// <param name="isNewPdfPage">True if the page is a new page</param>
		internal PdfPageCreatingParams(PdfPage pdfPage, int pageNumber, bool isNewPdfPage)
		{
			m_pdfPage = pdfPage;
			m_pageNumber = pageNumber;
			m_isNewPdfPage = isNewPdfPage;
		} // PdfPageCreatingParams
		#endregion
		#region Properties
		/// <summary>
		/// Gets the new PDF page being generated
		/// </summary>
		public PdfPage PdfPage
		{
			get
			{
				return m_pdfPage;
			}
		} // PdfPage
		/// <summary>
		/// Gets the one based page number of the new PDF page
		/// </summary>
		public int PdfPageNumber
		{
			get
			{
				return m_pageNumber + 1;
			}
		} // PdfPageNumber
		/// <summary>
		/// Gets if the PDF page to be used is a new page or if an existing PDF page is used
		/// </summary>
		public bool IsNewPdfPage
		{
			get
			{
				return m_isNewPdfPage;
			}
		} // IsNewPdfPage
		/// <summary>
		/// Gets the PDF document containing the page being created
		/// </summary>
		public PdfDocument PdfDocument
		{
			get
			{
				if (m_pdfPage == null)
					return null;
        return m_pdfPage.ParentDocument;
      }
		} // PdfDocument
		/// <summary>
		/// Gets or sets if the conversion must be cancelled, the conversion is cancelled when this property is set to true
		/// </summary>
		public bool CancelConversion
		{
			internal get
			{
				return m_cancelConversion;
			}
			set
			{
				m_cancelConversion = value;
			}
		} // CancelConversion
		#endregion
	} // PdfPageCreatingParams
	#endregion

	#region PdfPageAddedFromAnotherDoc
	/// <summary>
	/// Provides data for PdfDocument.PageAddedFromAnotherDoc event.
	/// Contains the event's sender object (the PDF document adding a new page as copied from another PDF document)/
	/// </summary>
	public class PdfPageAddedFromAnotherDocParams
	{
		#region Members
		private int m_pageIndex = -1;
		private PdfPage m_pdfPage = null;
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new PdfPageAddedFromAnotherDocParams with the provided values
		/// </summary>
		/// <param name="pdfPage">The added PDF page</param>
		/// <param name="pageIndex">Zero based index of the added page</param>
		internal PdfPageAddedFromAnotherDocParams(PdfPage pdfPage, int pageIndex)
		{
			m_pdfPage = pdfPage;
			m_pageIndex = pageIndex;
		} // PdfPageAddedFromAnotherDocParams
		#endregion
		#region Properties
		/// <summary>
		/// Gets the added PDF Page
		/// </summary>
		public PdfPage PdfPage
		{
			get
			{
				return m_pdfPage;
			}
		} // PdfPage
		/// <summary>
		/// Gets zero based index of the added page
		/// </summary>
		public int PageIndex
		{
			get
			{
				return m_pageIndex;
			}
		} // PageIndex
		#endregion
	} // PdfPageAddedFromAnotherDocParams
	#endregion

	#region PdfPageLayoutingStarted
	/// <summary>
	/// Provides data for the event raised when the layouting on a page is about to start.
	/// Contains the current page and the layouting bounds for the layouting that is about to start.
	/// </summary>
	public class PdfPageLayoutingParams
	{
		#region Members
		private int m_pageIndex = -1;
		private PdfPage m_pdfPage = null;
		private RectangleF m_layoutingBounds = RectangleF.Empty;
		private int m_pageCount = -1;
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new PdfPageLayoutingParams with the provided values
		/// </summary>
		/// <param name="pdfPage">The current PDF page</param>
		/// <param name="pageIndex">Zero based index of the current PDF page</param>
		/// <param name="layoutingBounds">Drawing bounds available for the convertable object on the current page</param>
		/// <param name="pageCount">Current total number of pages</param>
		internal PdfPageLayoutingParams(PdfPage pdfPage, int pageIndex, RectangleF layoutingBounds, int pageCount)
		{
			m_pdfPage = pdfPage;
			m_pageIndex = pageIndex;
			m_layoutingBounds = layoutingBounds;
			m_pageCount = pageCount;
		} // PdfPageLayoutingParams
		#endregion
		#region Properties
		/// <summary>
		/// Gets the PDF page on which layouting is about to start
		/// </summary>
		public PdfPage PdfPage 
		{
			get
			{
				return m_pdfPage;
			}
		} // PdfPage
		/// <summary>
		/// Gets the one based page number
		/// </summary>
		public int PdfPageNumber
		{
			get
			{
				return m_pageIndex + 1;
			}
		} // PdfPageNumber
		/// <summary>
		/// Gets the total page count of the PDF document
		/// </summary>
		public int PageCount
		{
			get
			{
				return m_pageCount;
			}
		} // PageCount
		/// <summary>
		/// Gets the drawing bounds available for the convertable object on the current page
		/// </summary>
		public RectangleF LayoutingBounds
		{
			get
			{
				return m_layoutingBounds;
			}
		} // LayoutingBounds
		#endregion
	} // PdfPageLayoutingParams
	#endregion

	#region PdfPageLayoutingEnded
	/// <summary>
	/// Provides data for the event raised when the layouting on a page has ended.
	/// Contains the current page and the layouting bounds for the layouting that has just ended.
	/// </summary>
	public class PdfPageLayoutingEndedParams
	{
		#region Members
		private int m_pageIndex = -1;
		private PdfPage m_pdfPage = null;
		private RectangleF m_layoutingBounds = RectangleF.Empty;
		private int m_pageCount = -1;
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new PdfPageLayoutingEndedParams with the provided values
		/// </summary>
		/// <param name="pdfPage">The current PDF page</param>
		/// <param name="pageIndex">Zero based index of the current PDF page</param>
		/// <param name="layoutingBounds">Drawing bounds available for the convertable object on the current page</param>
		/// <param name="pageCount">Current total number of pages</param>
		internal PdfPageLayoutingEndedParams(PdfPage pdfPage, int pageIndex, RectangleF layoutingBounds, int pageCount)
		{
			m_pdfPage = pdfPage;
			m_pageIndex = pageIndex;
			m_layoutingBounds = layoutingBounds;
			m_pageCount = pageCount;
		} // PdfPageLayoutingEndedParams
		#endregion
		#region Properties
		/// <summary>
		/// Gets the PDF page on which layouting was completed
		/// </summary>
		public PdfPage PdfPage 
		{
			get
			{
				return m_pdfPage;
			}
		} // PdfPage
		/// <summary>
		/// Gets the one based page number
		/// </summary>
		public int PdfPageNumber
		{
			get
			{
				return m_pageIndex + 1;
			}
		} // PdfPageNumber
		/// <summary>
		/// Gets the total page count of the PDF document
		/// </summary>
		public int PageCount
		{
			get
			{
				return m_pageCount;
			}
		} // PageCount
		/// <summary>
		/// Gets the drawing bounds available for the convertable object on the current page
		/// </summary>
		public RectangleF LayoutingBounds
		{
			get
			{
				return m_layoutingBounds;
			}
		} // LayoutingBounds
		#endregion
	} // PdfPageLayoutingEndedParams
	#endregion

	#region PdfPageRegion
	/// <summary>
	/// Encapsulates a rectangular region in a PDF page
	/// </summary>
	public class PdfPageRegion
	{
		#region Members
		private int m_pageIndex = -1;
		private PdfPage m_pdfPage = null;
		private RectangleF m_rectangle = RectangleF.Empty;
		#endregion
		#region Constructors
		/// <summary>
		/// Creates a PdfPageRegion Object instance
		/// </summary>
		/// <param name="pageIndex">Zero based index of the page containing this region</param>
		/// <param name="pdfPage">PDF page containing this region</param>
		/// <param name="rectangle">Page rectangle in PDF units (1/72 inch)</param>
		internal PdfPageRegion(int pageIndex, PdfPage pdfPage, RectangleF rectangle)
		{
			m_pageIndex = pageIndex;
			m_pdfPage = pdfPage;
			m_rectangle = rectangle;
		} // PdfPageRegion
		#endregion
		#region Properties
		/// <summary>
		/// Gets index of the parent page
		/// </summary>
		public int PageIndex
		{
			get
			{
				return m_pageIndex;
			}
		}
		/// <summary>
		/// Gets the parent PDF page
		/// </summary>
		public PdfPage PdfPage
		{
			get
			{
				return m_pdfPage;
			}
		} // PdfPage
		/// <summary>
		/// Gets the X coordinate in PDF units (1/72 inch)
		/// </summary>
		public float X
		{
			get
			{
				return m_rectangle.X;
			}
		} // X
		/// <summary>
		/// Gets the Y coordinate in PDF units (1/72 inch)
		/// </summary>
		public float Y
		{
			get
			{
				return m_rectangle.Y;
			}
		} // Y
		/// <summary>
		/// Gets the width in PDF units (1/72 inch)
		/// </summary>
		public float Width
		{
			get
			{
				return m_rectangle.Width;
			}
		} // Width
		/// <summary>
		/// Gets the height in PDF units (1/72 inch)
		/// </summary>
		public float Height
		{
			get
			{
				return m_rectangle.Height;
			}
		} // Height
		/// <summary>
		/// Gets the rectangle in PDF units (1/72 inch)
		/// </summary>
		public RectangleF Rectangle
		{
			get
			{
				return m_rectangle;
			}
		} // Rectangle
		#endregion
	} // PdfPageRegion
	#endregion
}
