using System;
using System.Linq;
using System.Drawing;
using hiqpdf = LanriVia;

namespace DradaVexPdf
{
	public class PdfEllipse : PdfDrawableObject
	{
		float centerX, centerY, xRadius, yRadius;

		public PdfEllipse() : base()
		{
			centerX = 0;
			centerY = 0;
			xRadius = 0;
			yRadius = 0;
		}

		public PdfEllipse(PointF center, float radiusX, float radiusY)
		{
			centerX = center.X;
			centerY = center.Y;
			xRadius = radiusX;
			yRadius = radiusY;
		}

		/// <summary>
		/// Ellipse center x coordinate
		/// </summary>
		public float X
		{
			get
			{
				return centerX;
			}

			set
			{
				centerX = value;
			}
		}

		/// <summary>
		/// Ellipse center y coordinate
		/// </summary>
		public float Y
		{
			get
			{
				return centerY;
			}

			set
			{
				centerY = value;
			}
		}

		/// <summary>
		/// Ellipse x-radius
		/// </summary>
		public float XRadius
		{
			get
			{
				return xRadius;
			}

			set
			{
				xRadius = value;
			}
		}

		/// <summary>
		/// Ellipse y-radius
		/// </summary>
		public float YRadius
		{
			get
			{
				return yRadius;
			}

			set
			{
				yRadius = value;
			}
		}

		/// <summary>
		/// Draw ellipse in a document at a specified position in an internal drawing container
		/// </summary>
		internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
		{
			hiqpdf.CanvasContent canvasContent;
			float minRadius, extraX, extraY;
			int pageIndex;
			RectangleF pageRectangle;
			canvasContent = objectsContainer.nativeCanvas;
			var renderContext = graphicsState;
			ApplyStyle(canvasContent);
			renderContext.SetStroke(hiqpdf.RenderMode.Shape);

			minRadius = Math.Min(xRadius, yRadius);
			extraX = xRadius - minRadius;
			extraY = yRadius - minRadius;

			pageIndex = -1;
			pageRectangle = RectangleF.Empty;

			try
			{
				canvasContent.DrawEllipseClipped(centerX, centerY, minRadius, extraX, extraY,
					renderContext, ClipRectangle);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), new object[0]));
			}

			pageIndex = renderContext.GetCurrentPage();
			pageRectangle = renderContext.GetPageBounds();

			int layoutPageIndex = pageIndex;
			PdfPage layoutPage = (objectsContainer is PdfPage) ?
					((pageIndex >= 0) ? objectsContainer.ParentDocument.Pages[pageIndex] : null) : null;
			return new PdfLayoutInfo(layoutPageIndex, layoutPage,
				pageRectangle);
		}
	}
}
