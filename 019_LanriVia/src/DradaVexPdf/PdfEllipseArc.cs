using System.Drawing;
using LanriVia;

namespace DradaVexPdf
{
	/* <summary>
	 * Represents an elliptical arc that must belong to an enclosing ellipse. The arc is rendered along the contour of
	 * the enclosing ellipse and represents a part of that contour. The arc can have various shapes from a small curve
	 * or line depending of the start angle and arc angle values. 
	 * </summary>
	 */
	public class PdfEllipseArc : PdfDrawableObject
	{
		/* <summary>
		 * Initializes a new instance of PdfEllipseArc class.
		 * </summary>
		 */
		public PdfEllipseArc()
		{
			m_ellipseRectangle = RectangleF.Empty;
			m_startAngle = 0.0f;
			m_arcAngle = 0.0f;
		}


		/* <summary>
		 * Initializes a new instance of PdfEllipseArc class with specified positioning properties.
		 * </summary>
		 * 
		 * <param name="ellipseRectangle">
		 * The rectangle of the ellipse that encloses this arc
		 * </param>
		 * 
		 * <param name="startAngle">
		 * The start angle in degrees of this arc. The angle is measured starting from the positive x-axis and
		 * counterclockwise.
		 * </param>
		 * 
		 * <param name="arcAngle">
		 * The arc angle in degrees of this arc. The angle is measured counterclockwise starting from the start angle.
		 * </param>
		 */
		public PdfEllipseArc(RectangleF ellipseRectangle, float startAngle, float arcAngle)
		{
			m_ellipseRectangle = ellipseRectangle;
			m_startAngle = startAngle;
			m_arcAngle = arcAngle;
		}


		/* <summary>
		 * Gets or sets the start angle in degrees of this arc. The angle is measured starting from the positive x-axis
		 * and counterclockwise.
		 * </summary>
		 */
		public float StartAngle
		{
			get { return m_startAngle; }
			set { m_startAngle = value; }
		}


		/* <summary>
		 * Gets or sets the arc angle in degrees of this arc. The angle is measured counterclockwise starting from the
		 * start angle of the arc.
		 * </summary>
		 */
		public float ArcAngle
		{
			get { return m_arcAngle; }
			set { m_arcAngle = value; }
		}


		/* <summary>
		 * Sets the ellipse rectangle of the ellipse that encloses this arc. 
		 * </summary>
		 * 
		 * <param name="x">
		 * The x-coordinate of the top-left corner of the rectangle.
		 * </param>
		 * 
		 * <param name="y">
		 * The y-coordinate of the top-left corner of the rectangle.
		 * </param>
		 * 
		 * <param name="width">
		 * The width of the rectangle.
		 * </param>
		 * 
		 * <param name="height">
		 * The height of the rectangle.
		 * </param>
		 */
		public void SetEllipseRectangle(float x, float y, float width, float height)
		{
			m_ellipseRectangle = new RectangleF(x, y, width, height);
		}


		internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
		{
			CanvasContent ci = objectsContainer.nativeCanvas;
			RenderContext objImpl = graphicsState;

			ApplyStyle(ci);
			objImpl.SetStroke(RenderMode.Shape);

			int pageIndex = -1;
			RectangleF bounds = RectangleF.Empty;

			// add this object into the page layout
			try
			{
				ci.LayoutAlignedLines(m_ellipseRectangle, m_startAngle, m_arcAngle, objImpl, ClipRectangle);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)));
			}
			pageIndex = objImpl.GetCurrentPage();
			bounds = objImpl.GetPageBounds();

			PdfPage page = null;
			if(objectsContainer is PdfPage && pageIndex >= 0)
				page = objectsContainer.ParentDocument.Pages[pageIndex];

			return new PdfLayoutInfo(pageIndex, page, bounds);
		}


		RectangleF m_ellipseRectangle;
		float m_startAngle;
		float m_arcAngle;
	}
}
