using System;
using System.Drawing;

using System.Collections;
using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Representation of a Path object in a PDF document where can draw lines and curves
	/// </summary>
	public class PdfPath : PdfDrawableObject
	{
		#region Members

		/// <summary>
		/// Target auto close path when draw
		/// </summary>
		private bool autoClosePath = false;

		/// <summary>
		/// Path segments; added with AddLine or AddBezierCurve calls
		/// </summary>
		private ArrayList segments = new ArrayList();

		/// <summary>
		/// Variables to store min and max path points
		/// </summary>
        private PointF startPoint = PointF.Empty;
		private float minX;
        private float minY;
        private float maxX;
        private float maxY;
		#endregion


		#region Constructors

		/// <summary>
		/// Default PdfPath constructor
		/// </summary>
		/// <param name="start">The starting point of path</param>
		public PdfPath(PointF start)
		{
			startPoint = start;
			minX = start.X;
			minY = start.Y;
			maxX = start.X;
			maxY = start.Y;
		}


		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets a value that indicate if the path is automatically closed when drawing
		/// </summary>
		public bool AutoClosePath
		{
			get { return autoClosePath; }
			set { autoClosePath = value; }
		}


		#endregion


		#region Public methods

		/// <summary>
		/// Add a bezier curve to the path
		/// </summary>
		/// <param name="start">The start point of curve</param>
		/// <param name="direction">The directions to define a bezier curve</param>
		/// <param name="end">The end point of curve</param>
		public void AddBezierCurve(PointF start, PointF direction, PointF end)
		{
			segments.Add(new PathSegment(start, direction, end));
		

			// set the min max values of x and y 
			if (end.X < minX)
				minX = end.X;
			else if (end.X > maxX)
				maxX = end.X;

			if (end.Y < minY)
				minY = end.Y;
			else if (end.Y > maxY)
				maxY = end.Y;

			if (start.X < minX)
				minX = start.X;
			else if (start.X > maxX)
				maxX = start.X;

			if (start.Y < minY)
				minY = start.Y;
			else if (start.Y > maxY)
				maxY = start.Y;

			if (direction.X < minX)
				minX = direction.X;
			else if (direction.X > maxX)
				maxX = direction.X;

			if (direction.Y < minY)
				minY = direction.Y;
			else if (direction.Y > maxY)
				maxY = direction.Y;
		}


		/// <summary>
		/// Add a line to path
		/// </summary>
		/// <param name="end">The end point of line</param>
		public void AddLine(PointF end)
		{
			segments.Add(new PathSegment(end));

			// set the min max values of x and y 
			if (end.X < minX)
				minX = end.X;
			else if (end.X > maxX)
				maxX = end.X;

			if (end.Y < minY)
				minY = end.Y;
			else if (end.Y > maxY)
				maxY = end.Y;
		}

		#endregion


		#region Internal methods

		/// <summary>
		/// Do a layout of this object
		/// </summary>
		/// <param name="objectsContainer">The parent container of this object</param>
		/// <returns>Layout info</returns>
		internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
		{
			// create canvas writer
			CanvasContent objectsContainerCanvas = objectsContainer.nativeCanvas;
			RenderContext objectsContainerCanvasWriter = graphicsState;
			ApplyStyle(objectsContainerCanvas);
			objectsContainerCanvasWriter.SetStroke(RenderMode.Shape);
			objectsContainerCanvasWriter.SetIsCropped(AutoClosePath);

			// layout output variables
			int pageIndex = -1;
			System.Drawing.RectangleF boundingBoxOut = RectangleF.Empty;

			try
			{
				// convert path to array
				PathSegment[] path = new PathSegment[this.segments.Count];
				this.segments.CopyTo(path);

				// draw the path
				objectsContainerCanvas.RenderElements(startPoint, path, objectsContainerCanvasWriter, this.ClipRectangle);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("㰬ຫᄮ壨䒪幬狮焰偲র摴ᖶ쬸뮺톼坾ཀྂᡄ缆ꖈ鶊ᾌᵎᅐ᭒䱔إ輖禘步চ", 16)));
			}

			// get the current page end page id
			pageIndex = objectsContainerCanvasWriter.GetCurrentPage();
			boundingBoxOut = objectsContainerCanvasWriter.GetPageBounds();

			PdfPage containerPage = objectsContainer as PdfPage;
			if (containerPage != null)
				pageIndex = containerPage.Index;

			// the bounding box of the path points
			boundingBoxOut = new RectangleF(minX, minY, maxX - minX, maxY - minY);

			// layout ending
			PdfPage pageOut = null;
			if ((objectsContainer is PdfPage) && (pageIndex >= 0))
				pageOut = objectsContainer.ParentDocument.Pages[pageIndex];

			return new PdfLayoutInfo(pageIndex, pageOut, boundingBoxOut);
		}

		#endregion
	}
}
