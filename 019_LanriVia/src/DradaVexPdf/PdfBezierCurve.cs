using System;
using System.Drawing;
using LanriVia;

namespace DradaVexPdf
{
    public class PdfBezierCurve : PdfDrawableObject
    {
		#region Private Fields

        PointF p1 = PointF.Empty;
        PointF p2 = PointF.Empty;
        PointF p3 = PointF.Empty;
        PointF p4 = PointF.Empty;

        #endregion

        /// <summary>
        /// Create a new Bezier Curve, using default point coordinates of empty points
        /// </summary>
		public PdfBezierCurve()
		{
			
		}

        /// <summary>
        /// Create a new Bezier Curve, using the supplied point coordinates
        /// </summary>
        /// <param name="p1">The start point of the Bezier Curve</param>
        /// <param name="p2">The first control point for the Bezier cubic spline</param>
        /// <param name="p3">The second control point for the Bezier cubic spline</param>
        /// <param name="p4">The point where the cubic Bezier curve ends</param>
		public PdfBezierCurve(PointF p1, PointF p2, PointF p3, PointF p4)
		{
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
            this.p4 = p4;
		}


        /// <summary>
        /// Get/set the start point of the Bezier Curve
        /// </summary>
        public PointF P1
        {
            get { return p1; }
            set { p1 = value; }
        }

        /// <summary>
        /// Get/set The first control point for the Bezier cubic spline
        /// </summary>
        public PointF P2
        {
            get { return p2; }
            set { p2 = value; }
        }

        /// <summary>
        /// Get/set the second control point for the Bezier cubic spline
        /// </summary>
        public PointF P3
        {
            get { return p3; }
            set { p3 = value; }
        }

        /// <summary>
        /// Get/set the point where the cubic Bezier curve ends
        /// </summary>
        public PointF P4
        {
            get { return p4; }
            set { p4 = value; }
        }

		#region Internal methods

        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            PdfPage page = null;
            CanvasContent canvasContent;
            RenderContext renderContext;

            int pageIndex = -1;
            RectangleF bounds = RectangleF.Empty;

            int errorCode = 11;

            canvasContent = objectsContainer.nativeCanvas;
            renderContext = graphicsState;
            ApplyStyle(canvasContent);
            renderContext.SetStroke(RenderMode.Stroke);

            try
            {
                canvasContent.RenderQuad(this.p1, this.p2, this.p3, this.p4, renderContext, ClipRectangle);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errorCode)));
            }

            pageIndex = renderContext.GetCurrentPage();
            bounds = renderContext.GetPageBounds();

            page = objectsContainer as PdfPage;
            if (page != null)
                pageIndex = page.Index;

            float left = Math.Min(Math.Min(Math.Min(p1.X, p2.X), p3.X), p4.X);
            float top = Math.Min(Math.Min(Math.Min(p1.Y, p2.Y), p3.Y), p4.Y);
            float right = Math.Max(Math.Max(Math.Max(p1.X, p2.X), p3.X), p4.X);
            float bottom = Math.Max(Math.Max(Math.Max(p1.Y, p2.Y), p3.Y), p4.Y);
            bounds = new RectangleF(left, top, right - left, bottom - top);

            PdfPage layoutPage = null;
            if (objectsContainer is PdfPage && pageIndex >= 0)
                layoutPage = objectsContainer.ParentDocument.Pages[pageIndex];

            return new PdfLayoutInfo(pageIndex, layoutPage, bounds);
        }

		#endregion
	}
}
