using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// Parameters of PdfPageAddedFromAnotherDocument event.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfPageAddedFromAnotherDocParams
	{
		/// <summary>
		/// Both fields are set once by the constructor and exposed read-only, so the event data
		/// cannot change after it is raised.
		/// </summary>
		private PdfPage pdfPage = null;
		private int pageIndex = -1;
		
		internal PdfPageAddedFromAnotherDocParams(PdfPage pdfPage, int pageIndex)
		{
			this.pdfPage = pdfPage;
			this.pageIndex = pageIndex;
		}

		/// <summary>
		/// Gets the pdf document page
		/// </summary>
		public PdfPage PdfPage
		{
			get { return pdfPage; }
		}

		/// <summary>
		/// Gets the page index in the original document
		/// </summary>
		public int PageIndex
		{
			get { return pageIndex; }
		}
	}
}
