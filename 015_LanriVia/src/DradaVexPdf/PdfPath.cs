using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents a path consisting of a sequence of lines and curves that can be drawn with a <see cref="PdfPen" />.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Note that any scaling, rotation and translation transformations have to be done to the PdfPath object before drawing the path.
	/// PdfPath object transformations do not affect the PDF page transformations.
	/// </para>
	/// <para>
	/// See <see cref="PdfCanvas.DrawPath(PdfPen, PdfPath)"/> documentation for examples how to draw an art path on a PdfPage with the canvas DrawPath method.
	/// </para>
	/// </remarks>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfPath : PdfDrawableObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfPath"/> class with the given start path point.
		/// </summary>
		/// <param name="start">The point from where to start a new path.</param>
		public PdfPath(PointF start)
		{
			startPoint = start;
			left = start.X;
			top = start.Y;
			right = start.X;
			bottom = start.Y;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the path should be automatically closed.
		/// </summary>
		/// <remarks>
		/// If the AutoClosePath is true the start and end points are connected by a straight line.
		/// </remarks>
		public bool AutoClosePath
		{
			get { return autoClosePath; }
			set { autoClosePath = value; }
		}

		/// <summary>
		/// Adds a line from the end of the previous path element, or from the first one, to the specified point.
		/// </summary>
		/// <param name="end">The ending point for the added line.</param>
		public void AddLine(PointF end)
		{
			pathData.Add(new PathSegment(end));
			if (end.X < left)
				left = end.X;
			if (end.X > right)
				right = end.X;
			if (end.Y < top)
				top = end.Y;
			if (end.Y > bottom)
				bottom = end.Y;
		}

		/// <summary>
		/// Adds a Bézier Spline to the path. A cubic Bézier curve is drawn from the current end point to the end point specified
		/// by the <paramref name="end"/> parameter using the <paramref name="direction"/> point as the direction point for the start point and 
		/// end point.
		/// </summary>
		/// <param name="start">The start point for the Bézier Spline.</param>
		/// <param name="direction">The direction point which is used for the start and end point of the Bézier Spline.</param>
		/// <param name="end">The end point for the added Bézier Spline.</param>
		public void AddBezierCurve(PointF start, PointF direction, PointF end)
		{
			pathData.Add(new PathSegment(start, direction, end));
			if (start.X < left)
				left = start.X;
			if (start.X > right)
				right = start.X;
			if (start.Y < top)
				top = start.Y;
			if (start.Y > bottom)
				bottom = start.Y;
			if (direction.X < left)
				left = direction.X;
			if (direction.X > right)
				right = direction.X;
			if (direction.Y < top)
				top = direction.Y;
			if (direction.Y > bottom)
				bottom = direction.Y;
			if (end.X < left)
				left = end.X;
			if (end.X > right)
				right = end.X;
			if (end.Y < top)
				top = end.Y;
			if (end.Y > bottom)
				bottom = end.Y;
		}

		internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
		{
			BezierDrawer engine = objectsContainer.Engine;
			RenderContext context = renderer;
			Render(engine);
			context.SetDrawFlags(DrawFlags.Stroke);
			context.SetAutoClosePath(AutoClosePath);

			int pageIndex = -1;

			RectangleF layoutingBounds = RectangleF.Empty;

			try {
				PathSegment[] segments = new PathSegment[pathData.Count];
				pathData.CopyTo(segments);

				engine.DrawPath(startPoint, segments, context, ClipRectangle);
			} catch {
				throw new DradaVexPdfException(string.Format(Strings.GetString("CanvasDrawPath"), new object[0]));
			}

			pageIndex = context.GetPageIndex();

			PdfPage pg = objectsContainer as PdfPage;
			if (pg != null)
				pageIndex = pg.Index;

			layoutingBounds = new RectangleF(left, top, right - left, bottom - top);

			PdfPage objectPdfPage = (objectsContainer is PdfPage && pageIndex >= 0) ? objectsContainer.ParentDocument.Pages[pageIndex] : null;
			return new PdfLayoutInfo(pageIndex, objectPdfPage, layoutingBounds);
		}

		#region Properties

		/// <summary>
		/// Gets or sets a boolean value indicating whether the path should be automatically closed.
		/// </summary>
		private bool autoClosePath = false;

		#endregion

		#region Private fields

		private ArrayList pathData = new ArrayList();

		// the start point of this path; needed for auto-closing the path
		private PointF startPoint = PointF.Empty;

		// the rectangle where the path points are; used for path layout to page
		private float left;
		private float top;
		private float right;
		private float bottom;

		#endregion
	}
}
