using System;
using System.Drawing;
using System.Runtime.InteropServices;

using LanriVia;

#pragma warning disable 1591

namespace DradaVexPdf
{	
	/// <summary>
	/// A Pdf bezier curve cubic polynom using 4 control points
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfBezierCurve : PdfDrawableObject
	{
		PointF p1;
		PointF p2;
		PointF p3;
		PointF p4;
		
		/// <summary>
		/// Creates a new Pdf bezier curve
		/// </summary>
		public PdfBezierCurve()
			: base()
		{
			p1 = p2 = p3 = p4 = PointF.Empty;
		}

		/// <summary>
		/// Creates a new Pdf bezier curve
		/// </summary>
		/// <param name="p1">The first point</param>
		/// <param name="p2">The second point</param>
		/// <param name="p3">The third point</param>
		/// <param name="p4">The fourth point</param>
		public PdfBezierCurve(PointF p1, PointF p2, PointF p3, PointF p4)
			: base()
		{
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
			this.p4 = p4;
		}

		/// <summary>
		/// Gets or sets the first point of the bezier curve
		/// </summary>
		public PointF StartPoint
		{
			get { return p1; }
			set { p1 = value; }
		}

		/// <summary>
		/// Gets or sets the second point of the bezier curve
		/// </summary>
		public PointF ControlPoint1
		{
			get { return p2; }
			set { p2 = value; }
		}

		/// <summary>
		/// Gets or sets the third point of the bezier curve
		/// </summary>
		public PointF ControlPoint2
		{
			get { return p3; }
			set { p3 = value; }
		}

		/// <summary>
		/// Gets or sets the fourth point of the bezier curve
		/// </summary>
		public PointF EndPoint
		{
			get { return p4; }
			set { p4 = value; }
		}
		
		internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
		{
			ICanvasLayout canvasLayout = objectsContainer.CanvasLayout;
			IRenderContext renderContext = Graphics;
			ApplyGraphicsState(canvasLayout);
			renderContext.SetDrawingOptions(DrawingOptions.Default2);

			// save data for layout
			int startPageIndex = -1;
			RectangleF layoutRectangle = RectangleF.Empty;

			try
			{
				// try draw bezier
				canvasLayout.DrawBezierCurve(p1, p2, p3, p4, renderContext, ClipRectangle);
			}
			catch
			{
				throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 19)));
			}

			// update layout data
			startPageIndex = renderContext.GetStartPageIndex();
			layoutRectangle = renderContext.GetLayoutRectangle();

			PdfPage page = objectsContainer as PdfPage;
			if (page != null)
				startPageIndex = page.Index;

			// the layout rectangle includes the four points of the curve
			float minX = Math.Min(Math.Min(Math.Min(p1.X, p2.X), p3.X), p4.X);
			float minY = Math.Min(Math.Min(Math.Min(p1.Y, p2.Y), p3.Y), p4.Y);

			float maxX = Math.Max(Math.Max(Math.Max(p1.X, p2.X), p3.X), p4.X);
			float maxY = Math.Max(Math.Max(Math.Max(p1.Y, p2.Y), p3.Y), p4.Y);

			layoutRectangle = new RectangleF(minX, minY, maxX - minX, maxY - minY);

			PdfPage startPage = null;
			if (page != null && startPageIndex >= 0)
				startPage = objectsContainer.ParentDocument.Pages[startPageIndex];
			
			return new PdfLayoutInfo(startPageIndex, startPage, layoutRectangle);
		}
	}
}
