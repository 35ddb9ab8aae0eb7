using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace DradaVexPdf
{
	//-----------------------------------------------------------------------------------
	
	/// <summary>
	/// Defines the canvas, either the web page canvas in HTML to PDF conversion, or the PDF page content canvas. You cannot instantiate this class directly.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public abstract class PdfCanvas
	{
		//the pdf document
		internal PdfDocument Document2;

		//the canvas object
		internal LanriVia.BezierDrawer Engine;

		/// <summary>
		/// Gets the PDF document which contains the canvas.
		/// </summary>
		public PdfDocument ParentDocument
		{
			get 
			{ 
				return Document2;
			}
		}

		/// <summary>
		/// Gets the drawable rectangle in the canvas; it's used to obtain the page content width and height used to layout the web pages in the drawable rectangle.
		/// </summary>
		public RectangleF DrawableRectangle
		{
			get
			{
				try
				{
					return Engine.GetDrawableRectangle();
				}
				catch
				{
					throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)));
				}
			}
		}

		/// <summary>
		/// Computes the dimensions of the PDF elements added to the canvas but doesn't write anything to the canvas. This method can be used to change the PDF elements properties after all elements were added to the canvas and before the canvas have been laid out. It allows also customization of the PDF elements objects before the canvas is laid out.
		/// </summary>
		/// <param name="pdfObject">A PDF element that has added to the canvas.</param>
		/// <returns>A PdfLayoutInfo object containing layout information about the PDF element.</returns>
		public abstract PdfLayoutInfo Layout(PdfObject pdfObject);
	
	}

	//-----------------------------------------------------------------------------------
}
