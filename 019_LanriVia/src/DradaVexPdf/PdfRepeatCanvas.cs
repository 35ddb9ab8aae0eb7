using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace DradaVexPdf
{
    /// <summary>
	/// Base class for header and footer, repeating canvases in the document
	/// </summary>
	public class PdfRepeatCanvas : PdfCanvas
    {
		internal LanriVia.RepeatingCanvas2 canvasCore;

		private RepeatingCanvasInPdfPageDelegate repeatingInPdfPageEvent;

		/// <summary>
		/// Occurs when a page in in the PDF document is generated and the repeating canvas needs to be inserted in page
		/// </summary>
		/// <remarks>
		/// It can be used to specify a different repeating content for each PDF page.
		/// </remarks>
		public event RepeatingCanvasInPdfPageDelegate RepeatingInPdfPageEvent
		{
			add {
				RepeatingCanvasInPdfPageDelegate current = repeatingInPdfPageEvent;
				RepeatingCanvasInPdfPageDelegate previous;
				do
				{
					previous = current;
					RepeatingCanvasInPdfPageDelegate combined = (RepeatingCanvasInPdfPageDelegate)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref repeatingInPdfPageEvent, combined, previous);
				}
				while (current != previous);
			}
			remove {
				RepeatingCanvasInPdfPageDelegate current = repeatingInPdfPageEvent;
				RepeatingCanvasInPdfPageDelegate previous;
				do
				{
					previous = current;
					RepeatingCanvasInPdfPageDelegate remaining = (RepeatingCanvasInPdfPageDelegate)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref repeatingInPdfPageEvent, remaining, previous);
				}
				while (current != previous);
			}
		}

		/// <summary>
		/// Fire the RepeatingInPdfPageEvent of the repeating canvas
		/// </summary>
		/// <param name="e">The RepeatingCanvasInPdfPageEventParams object</param>
		internal void RaiseRepeatingInPdfPage(RepeatingCanvasInPdfPageEventParams e)
		{
			var evt = repeatingInPdfPageEvent;
			if (evt != null)
			{
				evt(e);
			}
		}

		#region Constructors

		/// <summary>
		/// Create a new document repeatable (header or footer) canvas
		/// </summary>
		internal PdfRepeatCanvas()
		{
		}

		/// <summary>
		/// Create a new document repeatable (header or footer) canvas
		/// </summary>
		/// <param name="pDFDocument">The PDF document owner</param>
		/// <param name="renderer">The renderer owner</param>
		internal static PdfRepeatCanvas Create(PdfDocument pDFDocument, LanriVia.RepeatingCanvas2 renderer)
		{
			PdfRepeatCanvas repeatCanvas = new PdfRepeatCanvas();

			repeatCanvas.document = pDFDocument;
			repeatCanvas.canvasCore = renderer;
			repeatCanvas.nativeCanvas = renderer.GetCanvasContent();

			renderer.pendingElements.Add(repeatCanvas);

			return repeatCanvas;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Get or set the width in points (1/72 inch) of the repeating canvas<remarks>
		/// If the value is not provided (is 0) the width of the PDF page is used</remarks>
		/// </summary>
		public float Width
		{
            get
            {
				return canvasCore.Width;
            }

			set
			{
				canvasCore.Width = value;
			}
		}

		/// <summary>
		/// Get or set the height in points (1/72 inch) of the repeating canvas<remarks>
		/// If the height is not provided (is 0) the available height from the PDF page based on 
		/// the corresponding margins is used</remarks>
		/// </summary>
		public float Height
		{
            get
            {
				return canvasCore.Height;
            }

			set
			{
				canvasCore.Height = value;
			}
		}

		/// <summary>
		/// Get or set the rectangle where the repeating canvas is to be rendered in the PDF page<remarks>
		/// If Rectangle is set, the Width, Height, DockingMode and AnchoringMode properties are ignored<remarks>
		/// The rectangle is in the media box coordinate system where (0, 0) is the top left corner of PDF page
		/// </remarks></remarks>
		/// </summary>
		public RectangleF Rectangle
		{
			get
			{
				return canvasCore.Bounds;
            }
			set
			{
				canvasCore.Bounds = value;
			}
		}

		/// <summary>
		/// Get or set the docking mode of the repeating canvas;
		/// the docking mode and anchoring mode properties are used to position the repeating canvas<remarks>
		/// If the Rectangle property is set the DockingMode and AnchoringMode properties are ignored.<br/>
		/// In the descriptions below the "Left" and "Right" properties refer to "LeftMargin" and 
		/// "RightMargin" properties of the Margins property of the PDF document (by default they are 0), 
		/// and the "Top" and "Bottom" properties refer to "TopMargin" and "BottomMargin" properties of the Margins property of the PDF document (by default they are 0);
		/// left, top and right account for the Width property (by default the width of the PDF page),
		/// and the bottom accounts for Height property (by default the available height from PDF page based on margins)
		/// </remarks></summary>
		public PdfDockingMode DockingMode
		{
            get
            {
				return LanriVia.PdfEnumConverter.ToPublicDockingMode(canvasCore.LayoutMode);
			}

			set
			{
				canvasCore.LayoutMode = LanriVia.PdfEnumConverter.ToInternalDockingMode(value);
			}
		}

		/// <summary>
		/// Get or set the anchoring mode of the repeating canvas; 
		/// the docking mode and anchoring mode properties are used to position the repeating canvas<remarks>
		/// The anchoring mode works in conjuction with the docking mode to position the repeating canvas in the document
		/// if the Rectangle property is not set.
		/// </remarks></summary>
		public PdfAnchoringMode AnchoringMode
		{
            get
            {
				return LanriVia.PdfEnumConverter.ToPublicAnchoringMode(canvasCore.Anchor);
            }

			set
			{
				canvasCore.Anchor = LanriVia.PdfEnumConverter.ToInternalAnchoringMode(value);
			}
		}

		/// <summary>
		/// Get or set a boolean value indicating if the canvas is to be repeated in the first PDF page<remarks>
		/// By default this is true</remarks>
		/// </summary>
		public bool RepeatInFirstPage
		{
            get
            {
				return canvasCore.ShowOnFirstPage;
            }

			set
			{
				canvasCore.ShowOnFirstPage = value;
			}
		}

		/// <summary>
		/// Get or set a boolean value indicating if the canvas is to be repeated in the even PDF pages<remarks>
		/// By default this is true</remarks>
		/// </summary>
		public bool RepeatInEvenPages
		{
            get
            {
				return canvasCore.ShowOnEvenPages;
            }

			set
			{
				canvasCore.ShowOnEvenPages = value;
			}
		}

		/// <summary>
		/// Get or set a boolean value indicating if the canvas is to be repeated in the odd PDF pages<remarks>
		/// By default the value is true</remarks>
		/// </summary>
		public bool RepeatInOddPages
		{
            get
            {
				return canvasCore.ShowOnOddPages;
            }

			set
			{
				canvasCore.ShowOnOddPages = value;
			}
		}

        /// <summary>
        /// Get or set the first number of a page containing the repeating canvas
        /// </summary>
        public int FirstPageNumber
        {
            get
            {
				return canvasCore.PageNumberOffset + 1;
			}

			set
			{
				canvasCore.PageNumberOffset = value - 1;
			}
		}

        /// <summary>
        /// Get or set a number used to adjust the HTML pages count with the number of content pages<remarks>
        /// Sometimes the repeating content contains forms, anchors or other elements
        /// that generate extar HTML pages which results in inaccurate content pages count. This property can 
        /// be used to adjust the count.
        /// </remarks>
        /// </summary>
        public int AdjustPageCount
        {
            get
            {
				return canvasCore.PageCountOffset;
			}

			set
			{
				canvasCore.PageCountOffset = value;
			}
		}

		/// <summary>
		/// Get or set a boolean value indicating if the canvas is repeated in PDF page as a background; by default this is set to false<remarks>
		/// If it is set to true the repeating canvas is repeated in PDF page before the PDF content is rendered. Otherwise the canvas
		/// is repeated after PDF content is rendered;
		/// </remarks>
		/// </summary>
		public bool RepeatInBackground
		{
            get
            {
				return canvasCore.IsVisible;
            }

			set
			{
				canvasCore.IsVisible = value;
				canvasCore.SetHidden(!value);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Layout a PDF object on the repeating canvas; the PDF object can be a PdfText, an image, another canvas, 
		/// an HTML to PDF converter result or an external PDF file page
		/// </summary>
		/// <param name="pdfObject">The PDF object to be rendered on the repeating canvas</param>
		/// <returns>Return the PDF layout information</returns>
		public override PdfLayoutInfo Layout(PdfObject pdfObject)
		{
			return pdfObject.LayoutObject(this);
		}

		#endregion
	}

	/// <summary>
	/// Encapsulates the document header, repeated for each page in the document at the top
	/// </summary>
	public class PdfDocumentHeader : PdfRepeatCanvas
    {
        #region Constructors

		/// <summary>
		/// Create a new document header
		/// </summary>
		/// <param name="pdfDocument">The PDF document owner</param>
		/// <param name="renderer">The renderer owner</param>
		internal PdfDocumentHeader(PdfDocument pdfDocument, LanriVia.RepeatingCanvas2 renderer)
		{
			this.document = pdfDocument;
			this.canvasCore = renderer;
			this.nativeCanvas = renderer.GetCanvasContent();
		}

		#endregion
	}

}
