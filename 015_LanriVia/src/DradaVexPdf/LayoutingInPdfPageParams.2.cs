using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// Parameters of OnLayoutingInPage event.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class LayoutingInPdfPageParams
	{
		/// <summary>
		/// Fields start at -1 or null but the internal constructor always overwrites them, so a
		/// handler never sees these defaults.
		/// </summary>
		private int pdfPageNumber = -1;
		private int pageCount = -1;
		private PdfPage pdfPage = null;
		private PdfHtmlWithPlaceHolders pdfHtmlObject = null;

		/// <summary>
		/// Only library code can construct this, so handlers get read-only values; number and count
		/// are stored exactly as passed, unchecked.
		/// </summary>
		internal LayoutingInPdfPageParams(int htmlToPdfPageNumber, int htmlToPdfPageCount, PdfPage pdfPage, PdfHtmlWithPlaceHolders pdfHtmlObject)
		{
			this.pdfPageNumber = htmlToPdfPageNumber;
			this.pageCount = htmlToPdfPageCount;
			this.pdfPage = pdfPage;
			this.pdfHtmlObject = pdfHtmlObject;
		}

		/// <summary>
		/// Gets the pdf document page
		/// </summary>
		public PdfPage PdfPage
		{
			get { return pdfPage; }
		}

		/// <summary>
		/// Gets the page number of the converted html in the generated PDF document
		/// </summary>
		public int PdfPageNumber
		{
			get { return pdfPageNumber; }
		}

		/// <summary>
		/// Gets the total number of pages converted from html in the generated PDF document
		/// </summary>
		public int PageCount
		{
			get { return pageCount; }
		}

		/// <summary>
		/// Gets the pdf html object
		/// </summary>
		public PdfHtmlWithPlaceHolders PdfHtmlObject
		{
			get { return pdfHtmlObject; }
		}
	}
}
