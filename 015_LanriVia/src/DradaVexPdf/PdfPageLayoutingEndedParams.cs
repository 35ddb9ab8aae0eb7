using System.Runtime.InteropServices;

namespace DradaVexPdf {
	/// <summary>
	/// Provides data for the <see cref="PdfHtml.LayoutingInPdfPage"/> and <see cref="PdfHtml.LayoutingEnded"/> events.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfPageLayoutingEndedParams
	{
		private PdfPage pdfPage;
		private int pdfPageIndex = -1;
		private System.Drawing.RectangleF layoutingBounds = System.Drawing.RectangleF.Empty;
		private int pageCount = -1;

		internal PdfPageLayoutingEndedParams(PdfPage pdfPage, int pdfPageIndex, System.Drawing.RectangleF layoutingBounds, int pageCount)
		{
			this.pdfPage = pdfPage;
			this.pdfPageIndex = pdfPageIndex;
			this.layoutingBounds = layoutingBounds;
			this.pageCount = pageCount;
		}

		/// <summary>
		/// Gets the PDF document page object on which the HTML to PDF rendering layouting is performed.
		/// <para>
		/// This value can be null if the current page has been filtered by the PDF filetr object.
		/// </para>
		/// </summary>
		public PdfPage PdfPage
		{
			get { return pdfPage; }
		}

		/// <summary>
		/// Gets the PDF page number. The first page has number 1.
		/// </summary>
		public int PdfPageNumber
		{
			get { return pdfPageIndex + 1; }
		}

		/// <summary>
		/// Gets the number of pages in the PDF document
		/// </summary>
		public int PageCount
		{
			get { return pageCount; }
		}

		/// <summary>
		/// Gets the PDF page area bounds that was actually occupied by the layouted html.
		/// <para>
		/// The bounds values are coordinates in PDF points measured from the top-left
		/// corner of the PDF page and have the origin in the top-left corner, the same as the layouting bounds objects
		/// to which the layouting occurred, `PdfPage.ClientRectangle`. The bounds are relative to the PDF page
		/// layouting bounds.
		/// </para>
		/// </summary>
		public System.Drawing.RectangleF LayoutingBounds
		{
			get { return layoutingBounds; }
		}
	}
}
