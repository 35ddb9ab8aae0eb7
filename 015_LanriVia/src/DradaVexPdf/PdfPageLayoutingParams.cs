/*
 * Packages what a page-layout handler receives: the page, its zero-based index, the total page
 * count and the layout rectangle. Everything is assigned once in the internal constructor and
 * exposed through read-only properties.
 */
using System.Drawing;

namespace DradaVexPdf
{
	/// <summary>
	/// Stores the params sent by PdfConverter to the PDF page layouting event handler.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfPageLayoutingParams
	{
        /// <summary>
        /// Gets the current layout PDF page.
        /// </summary>
        public PdfPage PdfPage
        {
            get { return pdfPage; }
        }
        private PdfPage pdfPage;

		/// <summary>
		/// Gets the number of the current layout PDF page.
		/// </summary>
		public int PdfPageNumber
		{
			// The stored index is zero-based, so index 2 is reported as page 3.
			get { return pdfPageIndex + 1; }
		}
		private int pdfPageIndex = -1;

		/// <summary>
		/// Gets the number of pages in PDF document.
		/// </summary>
		public int PageCount
		{
			get { return pageCount; }
		}
		/// <summary>
		/// Like the index and bounds initializers, this -1 is always replaced by the constructor
		/// argument.
		/// </summary>
		private int pageCount = -1;

		/// <summary>
		/// Gets the layouting bounds used by layouting rectangle of the html element that fired this event.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This rectangle shows the area of the html element where layouting items are placed.
		/// </para>
		/// <para>
		/// The coordinate system originates in the top left corner, with the x axis oriented 
		/// to the right and the y axis oriented down in points.
		/// </para>
		/// </remarks>
		public RectangleF LayoutingBounds
		{
			// RectangleF is a struct, so callers get a copy. Changing the returned value does not
			// alter the stored bounds.
			get { return layoutingBounds; }
		}
		private RectangleF layoutingBounds = RectangleF.Empty;

		/// <summary>
		/// The arguments are stored without validation, so a negative count or an empty rectangle
		/// passes through unchanged.
		/// </summary>
		internal PdfPageLayoutingParams(PdfPage pdfPage, int pdfPageIndex, RectangleF layoutingBounds, int pageCount)
		{
			this.pdfPage = pdfPage;
			this.pdfPageIndex = pdfPageIndex;
			this.layoutingBounds = layoutingBounds;
			this.pageCount = pageCount;
		}
	}
}
