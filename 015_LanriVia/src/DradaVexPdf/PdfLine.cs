/*
 * PdfLine keeps a start point and an end point. When it is laid out on a canvas, it draws the
 * segment through the canvas engine and returns a PdfLayoutInfo. That result holds the page
 * number, the page object (only when the canvas is a PdfPage) and the segment's bounding box.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

using LanriVia;

using DradaVexPdf; 

namespace DradaVexPdf
{
	/// <summary>
	/// Child class of PdfDrawableObject, having a line path
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfLine : PdfDrawableObject
	{
        /// <summary>
        /// Both points default to PointF.Empty, which is (0,0).
        /// </summary>
        private System.Drawing.PointF startPoint = System.Drawing.PointF.Empty;
        private System.Drawing.PointF endPoint = System.Drawing.PointF.Empty;

		public PdfLine()
		{
            startPoint = System.Drawing.PointF.Empty;
            endPoint = System.Drawing.PointF.Empty;
		}

        public PdfLine(System.Drawing.PointF pt1, System.Drawing.PointF pt2)
		{
			StartPoint = pt1;
			EndPoint = pt2;
		}

		/// <summary>
		/// Gets or sets the start point of the line
		/// </summary>
		public System.Drawing.PointF StartPoint
		{
            get { return startPoint; }
			set {
                startPoint = value;
			}
		}

		/// <summary>
		/// Gets or sets the final point of the line
		/// </summary>
		public System.Drawing.PointF EndPoint
		{
			get { return endPoint; }
			set {
				endPoint = value;
			}
		}

		/// <summary>
		/// Render is called on the engine before the segment is drawn with the renderer context and
		/// ClipRectangle.
		/// </summary>
		internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
		{
            PdfPage page = null;
			LanriVia.BezierDrawer ownerElement = objectsContainer.Engine;
			LanriVia.RenderContext objectContext = renderer;

			Render(ownerElement);
			objectContext.ᤄ(LanriVia.DrawFlags.ᜁ);

			int pageNo = -1;
			System.Drawing.RectangleF rect = System.Drawing.RectangleF.Empty;

			int nIndex = 10;
			try
			{
				// Any exception raised while drawing is rethrown as a DradaVexPdfException.
				ownerElement.ᠳ(StartPoint.X, StartPoint.Y, EndPoint.X, EndPoint.Y, objectContext, ClipRectangle);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("sFQwFFMgFSAaMhklAC83", nIndex), new object[0]));
			}

			pageNo = objectContext.ᣑ();
			rect = objectContext.ᣓ();

			page = objectsContainer as PdfPage;

			// When the container is a PdfPage, its Index replaces the page number read from the
			// render context.
			if (page != null)
				pageNo = page.Index;

			float minX = Math.Min(StartPoint.X, EndPoint.X);
			float minY = Math.Min(StartPoint.Y, EndPoint.Y);

			float maxX = Math.Max(StartPoint.X, EndPoint.X);
			float maxY = Math.Max(StartPoint.Y, EndPoint.Y);

			// The box spans the two points, so (10,50) to (30,20) gives x 10, y 20, width 20,
			// height 30.
			rect = new System.Drawing.RectangleF(minX, minY, maxX - minX, maxY - minY);

			PdfPage pageToReturn;
			// A non-page container or a negative page number yields a null page.
			if (!(objectsContainer is PdfPage) || pageNo < 0)
				pageToReturn = null;
			else
				pageToReturn = objectsContainer.ParentDocument.Pages[pageNo];

			return new PdfLayoutInfo(pageNo, pageToReturn, rect);
		}
	}
}
