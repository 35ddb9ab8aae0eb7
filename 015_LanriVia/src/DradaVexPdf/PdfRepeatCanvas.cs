using System.Runtime.InteropServices;
using System.Drawing;

namespace DradaVexPdf
{
	//-----------------------------------------------------------------------------------
	
	/// <summary>
	/// Defines the repeating canvas used in the PDF page header or footer. You cannot instantiate this class directly, only the subclasses can be instantiated.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfRepeatCanvas: PdfCanvas
	{
		//---------------------------------------------------------------------------------------------------
		//the container object which contains the canvas
		internal LanriVia.RepeatingCanvas2 Core;

		
		//-----------------------------------------------------------------------------------------
		//occurs for each page when the header or footer is inserted on the pdf page
		/// <summary>
		/// This event occurs for each PDF page when the header or footer is inserted; and it allows customization of the header and footer content depending on PDF page number.
		/// </summary>
		/// <remarks>
		/// The event occurs for each PDF page when the header or footer is inserted, if there is a delegate set for this event. The delegate has a parameter with event parameters, including the current page number of the pdf document.
		/// <p>This event was a workaround used in HTML to PDF conversions to make it possible to add page numbers to the header or footer. Since version 5.2 it is possible to add both page numbers and page count to the header or footer of either HTML to PDF conversions or generating PDF documents from scratch.</p>
		/// <p>See AddText or AddElement methods from PdfRepeatCanvas class.</p>
		/// </remarks>
		public event RepeatingCanvasInPdfPageDelegate RepeatingInPdfPageEvent = null;

		internal void RaiseRepeatingPage(RepeatingCanvasInPdfPageEventParams args)
		{
			if (RepeatingInPdfPageEvent != null)
				RepeatingInPdfPageEvent(args);
		}
		//-----------------------------------------------------------------------------------------
		internal PdfRepeatCanvas()
		{
		}

		internal static PdfRepeatCanvas Create(PdfDocument parentDocument, LanriVia.RepeatingCanvas2 containerObject)
		{
			PdfRepeatCanvas canvas = new PdfRepeatCanvas();
			canvas.Document2 = parentDocument;
			canvas.Core = containerObject;
			
			//set the canvas object instance member
			canvas.Engine = containerObject.Content();
			//add this object to the container objects list in order to be laid out when the Layout method is called
			containerObject.Overlays.Add(canvas);

			return canvas;
		}
		//-----------------------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the width of the canvas.
		/// </summary>
		/// <remarks>
		/// <p>Specifies the width of the header or footer canvas. If the width of the canvas is 0, the rendering area width will be used for the width of the canvas.</p>
		/// <p>Setting a different width allows showing or hidding the left or right part of the header or footer canvas.</p>
		/// </remarks>
		public float Width { get { return Core.Width(); } set { Core.SetWidth(value); } }
		
		/// <summary>
		/// Gets or sets the height of the canvas.
		/// </summary>
		/// <remarks>
		/// <p>Specifies the height of the header or footer canvas. If the height of the canvas is 0, its height will be computed dynamically and will contain all the objects added to the canvas.</p>
		/// <p>Setting a smaller height allows showing or hiding the the top or bottom part of the header or footer canvas.</p>
		/// </remarks>
		public float Height { get { return Core.Height(); } set { Core.SetHeight(value); } }
		
		/// <summary>
		/// Gets or sets the rectangle of the canvas used both to show or hide the top, right, bottom, left part of the canvas as well as to defined the width and height of the canvas. 
		/// </summary>
		/// <remarks>
		/// <p>Specifies the width and height of the header or footer canvas, as well as the part of the canvas that is shown.</p>
		/// <p>If the width or height of the rectangle is 0, the rendering area width or height will be used for the width or height of the canvas.</p>
		/// </remarks>
		public RectangleF Rectangle { get { return Core.Bounds(); } set { Core.SetBounds(value); } }
		
		/// <summary>
		/// Gets or sets the docking mode of the canvas.
		/// </summary>
		/// <remarks>
		/// <p>Specifies how the header or footer is scaled to the pdf page. The canvas is scaled with the minimum or maximum scale computed using horizontal and vertical scale factor.</p>
		/// <p>The canvas can also be docked to its width, height or rectangle, which results in scaling with the horizontal scale factor, vertical scale factor or both scale factors.</p>
		/// </remarks>
		public PdfDockingMode DockingMode { get { return LanriVia.PdfEnumConverter.ToPublicDockingMode(Core.Corner()); } set { Core.SetCorner(LanriVia.PdfEnumConverter.ToInternalDockingMode(value)); } }
		
		/// <summary>
		/// Gets or sets the anchoring mode of the canvas.
		/// </summary>
		/// <remarks>
		/// The default value is AnchoringMode.Auto. 
		/// <p>This property controls how the header or footer canvas dimensions are computed: Specifying AnchoringMode.Top will set this canvas bottom margin to extend to the pdf page top margin, which will put the top of the header or footer canvas on the pdf page top margin. Specifying AnchoringMode.Bottom will set this canvas top margin to extend to the pdf page bottom margin, which will put the bottom of the header or footer canvas on the pdf page bottom margin.</p>
		/// </remarks>
		public PdfAnchoringMode AnchoringMode { get { return LanriVia.PdfEnumConverter.ToPublicAnchoringMode(Core.Alignment()); } set { Core.SetAlignment(LanriVia.PdfEnumConverter.ToInternalAnchoringMode(value)); } }
		
		/// <summary>
		/// Gets or sets whether the header or footer canvas is repeated in the first page of the pdf document, while the content of the web page will avoid this space in the first pdf page. This property applies only to header or footer canvases added to PdfDocument.
		/// </summary>
		/// <remarks>
		/// <p>The default value is true. This property applies only to header or footer canvases added to PdfDocument.</p>
		/// <p>Specifies that the header or footer will also be included in the first page of the pdf document, while the remaining  content of the pdf document will avoid the top part with the height equal to header, for the top header canvas; and avoid the bottom part with the height equal to footer, for the bottom footer canvas.</p>
		/// <p>If set to false, the header or footer will be included in the pdf page starting with the second so it will not be repeated in the first pdf page.</p>
		/// </remarks>
		public bool RepeatInFirstPage { get { return Core.IsEnabled(); } set { Core.SetIsEnabled(value); } }
		
		/// <summary>
		/// Gets or sets whether the header or footer canvas is repeated in the even pdf pages. This property applies only to header or footer canvases added to PdfDocument.
		/// </summary>
		/// <remarks>
		/// <p>The default value is true. This property applies only to header or footer canvases added to PdfDocument.</p>
		/// <p>Specifies that header or footer is added to even pdf pages.</p>
		/// </remarks>
		public bool RepeatInEvenPages { get { return Core.ShowOnLastPage(); } set { Core.SetShowOnLastPage(value); } }
		
		/// <summary>
		/// Gets or sets whether the header or footer canvas is repeated in the odd pdf pages. This property applies only to header or footer canvases added to PdfDocument.
		/// </summary>
		/// <remarks>
		/// <p>The default value is true. This property applies only to header or footer canvases added to PdfDocument.</p>
		/// <p>Specifies that header or footer is added to odd pdf pages.</p>
		/// </remarks>
		public bool RepeatInOddPages { get { return Core.ShowOnFirstPage(); } set { Core.SetShowOnFirstPage(value); } }

		/// <summary>
		/// Gets or sets the first page number used in the events used when preparing header or footer canvases. This property applies only to header or footer canvases added to PdfDocument, and it's used only when adding header or footer with event with page number and page count using AddText or AddElement methods.
		/// </summary>
		/// <remarks>
		/// <p>The default value is 1.</p>
		/// </remarks>
		public int FirstPageNumber { get { return Core.HorizontalOffset() + 1; } set { Core.SetHorizontalOffset(value - 1); } }

		/// <summary>
		/// Gets or sets the number of pdf pages substracted from page count used in the events used when preparing header or footer canvases. This property applies only to header or footer canvases added to PdfDocument, and it's used only when adding header or footer with event with page number and page count using AddText or AddElement methods.
		/// </summary>
		/// <remarks>
		/// <p>The default value is 0.</p>
		/// </remarks>
		public int AdjustPageCount { get { return Core.VerticalOffset(); } set { Core.SetVerticalOffset(value); } }

		/// <summary>
		/// Gets or sets whether the header or footer canvas is added at the end of pdf page as header or footer; the default is true, which means the header or footer will be added at the end of page content as upper/lower background canvas.
		/// </summary>
		/// <remarks>
		/// <p>The default value is true. This property is used for all type of header or footer canvases.</p>
		/// <p>Specifies that the header or footer is added at the end of pdf page content as upper/lower background canvas, so it will be underneath added PDF elements (text, images...), to also allow clicking on links added on the page content canvas.</p>
		/// </remarks>
		public bool RepeatInBackground { get { return Core.IsVisible(); } set { Core.SetIsVisible(value); Core.SetHidden(!value); } }

		//-----------------------------------------------------------------------------------
		//|		PUBLIC METHODS		|
		//-----------------------------------------------------------------------------------
		/// <summary>
		/// Computes the dimensions of the PDF elements added to the header or footer canvas but doesn't write anything to the header or footer. This method can be used to change the PDF elements properties after all elements were added to the header or footer canvas and before the header or footer canvas have been laid out. It allows also customization of the PDF elements objects before the header or footer canvas is laid out.
		/// </summary>
		/// <param name="pdfObject">A PDF element that has added to the header or footer canvas.</param>
		/// <returns>A PdfLayoutInfo object containing layout information about the PDF element.</returns>
		public override PdfLayoutInfo Layout(PdfObject pdfObject)
		{
			return pdfObject.LayoutObject(this);
		}
	}

	//-----------------------------------------------------------------------------------
}
