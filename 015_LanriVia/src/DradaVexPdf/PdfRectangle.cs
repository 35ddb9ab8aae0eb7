using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents a PDF rectangle that can be drawn on a PDF canvas
	/// </summary>
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	public class PdfRectangle : PdfDrawableObject
	{
		private float _x;
		private float _y;
		private float _width;
		private float _height;

		/// <summary>
		/// Default constructor
		/// </summary>
		public PdfRectangle()
			: base()
		{
			this._x = 0f;
			this._y = 0f;
			this._width = 0f;
			this._height = 0f;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfRectangle"/> class with a specified
		/// rectangle
		/// </summary>
		/// <param name="rectangle">Rectangle</param>
		public PdfRectangle(RectangleF rectangle)
			: this(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfRectangle"/> class with a specified
		/// location and size
		/// </summary>
		/// <param name="x">X-coordinate of the upper-left corner of this <see cref="PdfRectangle"/></param>
		/// <param name="y">Y-coordinate of the upper-left corner of this <see cref="PdfRectangle"/></param>
		/// <param name="width">Width of the rectangle</param>
		/// <param name="height">Height of this <see cref="PdfRectangle"/></param>
		public PdfRectangle(float x, float y, float width, float height)
			: base()
		{
			this._x = x;
			this._y = y;
			this._width = width;
			this._height = height;
		}

		/// <summary>
		/// Gets or sets the x-coordinate of this <see cref="PdfRectangle"/>
		/// </summary>
		public float X
		{
			get { return _x; }
			set { this._x = value; }
		}

		/// <summary>
		/// Gets or sets the y-coordinate of this <see cref="PdfRectangle"/>
		/// </summary>
		public float Y
		{
			get { return _y; }
			set { this._y = value; }
		}

		/// <summary>
		/// Gets or sets the width of this <see cref="PdfRectangle"/>
		/// </summary>
		public float Width
		{
			get { return _width; }
			set { this._width = value; }
		}

		/// <summary>
		/// Gets or sets the height of this <see cref="PdfRectangle"/>
		/// </summary>
		public float Height
		{
			get { return _height; }
			set { this._height = value; }
		}

		/// <summary>
		/// Perform calculations for rectangle layout
		/// </summary>
		/// <param name="objectsContainer">Canvas that contains this object</param>
		/// <returns>Layout info about this drawable object</returns>
		internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
		{
			BezierDrawer drawer = objectsContainer.Engine;
			RenderContext renderContext = renderer;

			Render(drawer);
			renderContext.SetDrawFlags(DrawFlags.Stroke);

			int originalCanvasPageIndex = -1;
			RectangleF originalCanvasClipRectangle = RectangleF.Empty;

			try
			{
				drawer.DrawRectangle(_x, _y, _width, _height, renderContext, ClipRectangle);
			}
			catch
			{
				throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("AddingRectangle", 17)));
			}

			originalCanvasPageIndex = renderContext.GetPageIndex();
			originalCanvasClipRectangle = renderContext.GetRectangle();

			PdfPage pageAfterDrawing = objectsContainer as PdfPage;
			if (pageAfterDrawing != null)
				originalCanvasPageIndex = pageAfterDrawing.Index;

			// build this rectangle
			originalCanvasClipRectangle = new RectangleF(_x, _y, _width, _height);

			// returns page index and page where the content is finally drawn
			return new PdfLayoutInfo(originalCanvasPageIndex, objectsContainer is PdfPage && originalCanvasPageIndex >= 0 ? objectsContainer.ParentDocument.Pages[originalCanvasPageIndex] : null, originalCanvasClipRectangle);
		}
	}
}
