using System.Runtime.InteropServices;

namespace DradaVexPdf {
	/// <summary>
	/// Provides data for the <see cref="PdfHtml.LayoutingInPdfPage"/> event. 
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class LayoutingInPdfPageParams
	{
		private int pdfPageNumber;
		private int pageCount;
		private PdfPage pdfPage;
		private PdfHtmlWithPlaceHolders pdfHtml;

		internal LayoutingInPdfPageParams(int pdfPageNumber, int pageCount, PdfPage pdfPage, PdfHtmlWithPlaceHolders pdfHtml)
		{
			this.pdfPageNumber = pdfPageNumber;
			this.pageCount = pageCount;
			this.pdfPage = pdfPage;
			this.pdfHtml = pdfHtml;
		}

		/// <summary>
		/// Gets the PDF document page object on which the HTML to PDF rendering layouting is performed.
		/// </summary>
		public PdfPage PdfPage
		{
			get { return pdfPage; }
		}

		/// <summary>
		///  Gets the PDF page number.
		/// </summary>
		public int PdfPageNumber
		{
			get { return pdfPageNumber; }
		}

		/// <summary>
		/// Gets the number of pages in PDF document.
		/// <para>
		/// This value is not final. By the time the current layouting event occurs the HTML to PDF renderer may have layouted more HTML code 
		/// in more PDF pages than the current page count value. The final value can be found by checking <see cref="LayoutingEndedParams.PageCount"/> 
		/// or <see cref="PdfDocument.Pages"/> collection size.
		/// </para>
		/// </summary>
		public int PageCount
		{
			get { return pageCount; }
		}

		/// <summary>
		/// Gets the HTML to PDF converter or renderer that layouts the html in the current PDF Page.
		/// </summary>
		public PdfHtmlWithPlaceHolders PdfHtmlObject
		{
			get { return pdfHtml; }
		}

	}
}
