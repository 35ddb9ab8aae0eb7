using System.Drawing;
using LanriVia;

namespace DradaVexPdf
{
	/* <summary>
	 * Represents an elliptical slice defined as a arc with radii lines joining the ends of the arc to the center point
	 * of the enclosing ellipse. The slice can have various shapes from a pie slice to a large slice similar with a
	 * cake slice depending of the start angle and slice angle values.
	 * </summary>
	 */
	public class PdfEllipseSlice : PdfDrawableObject
	{
		/* <summary>
		 * Initializes a new instance of PdfEllipseSlice class.
		 * </summary>
		 */
		public PdfEllipseSlice()
		{
			m_ellipseRectangle = RectangleF.Empty;
			m_startAngle = 0;
			m_sliceAngle = 0;
		}


		/* <summary>
		 * Initializes a new instance of PdfEllipseSlice class with the specified positioning properties.
		 * </summary>
		 * 
		 * <param name="ellipseRectangle">
		 * The rectangle of the ellipse that encloses this slice
		 * </param>
		 * 
		 * <param name="startAngle">
		 * The start angle in degrees of this slice. The angle is measured starting from the positive x-axis and
		 * counterclockwise.
		 * </param>
		 * 
		 * <param name="sliceAngle">
		 * The slice angle in degrees of this slice. The angle is measured counterclockwise starting from the start
		 * angle.
		 * </param>
		 */
		public PdfEllipseSlice(RectangleF ellipseRectangle, float startAngle, float sliceAngle)
		{
			m_ellipseRectangle = ellipseRectangle;
			m_startAngle = startAngle;
			m_sliceAngle = sliceAngle;
		}


		/* <summary>
		 * Gets or sets the start angle in degrees of this slice. The angle is measured starting from the positive
		 * x-axis and counterclockwise.
		 * </summary>
		 */
		public float StartAngle
		{
			get { return m_startAngle; }
			set { m_startAngle = value; }
		}


		/* <summary>
		 * Gets or sets the slice angle in degrees of this slice. The angle is measured counterclockwise starting from
		 * the start angle.
		 * </summary>
		 */
		public float SliceAngle
		{
			get { return m_sliceAngle; }
			set { m_sliceAngle = value; }
		}


		/* <summary>
		 * Sets the ellipse rectangle of the ellipse that encloses this slice. 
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
				ci.LayoutAndDrawLines(m_ellipseRectangle, m_startAngle, m_sliceAngle, objImpl, ClipRectangle);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)));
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
		float m_sliceAngle;
	}
}
