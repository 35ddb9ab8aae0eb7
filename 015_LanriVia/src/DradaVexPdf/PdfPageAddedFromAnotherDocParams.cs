using System.Runtime.InteropServices;

namespace DradaVexPdf {
	/// <summary>
	/// Provides data for the <see cref="PdfHtml.PdfPageAddedFromAnotherDoc"/> event.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfPageAddedFromAnotherDocParams
	{
		private PdfPage pdfPage;
		private int pageIndex = -1;

		internal PdfPageAddedFromAnotherDocParams(PdfPage pdfPage, int pageIndex)
		{
			this.pdfPage = pdfPage;
			this.pageIndex = pageIndex;
		}

		/// <summary>
		/// Gets the added PDF page.
		/// </summary>
		public PdfPage PdfPage
		{
			get { return pdfPage; }
		}

		/// <summary>
		/// Gets the index of the added PDF page.
		/// </summary>
		public int PageIndex
		{
			get { return pageIndex; }
		}

	}
}
