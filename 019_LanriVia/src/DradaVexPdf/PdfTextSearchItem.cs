/*
 * Holds one search hit as a page number and a rectangle built from edge coordinates, both
 * read-only.
 */
namespace DradaVexPdf
{
	using System.Drawing;
	public class PdfTextSearchItem
	{
		
		private int pageNumber = 0;
		
		private RectangleF boundingRectangle = RectangleF.Empty;
		
		internal PdfTextSearchItem(double pageNumber, double left, double top, double right, double bottom)
		{
			// Edges become a size, so left 10, right 50, top 20 and bottom 30 give width 40 and
			// height 10.
			this.boundingRectangle = new RectangleF((float)left, (float)top, (float)(right - left), (float)(bottom - top));
			// The cast truncates toward zero, so 3.9 becomes 3.
			this.pageNumber = (int)pageNumber;
		}
		
		public int PdfPageNumber
		{
			get
			{
				return this.pageNumber;
			}
		}
		
		public RectangleF BoundingRectangle
		{
			get
			{
				return this.boundingRectangle;
			}
		}
	}
}
