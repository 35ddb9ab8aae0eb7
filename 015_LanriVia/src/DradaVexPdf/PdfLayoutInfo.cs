/*
 * Records where laid-out content ended: the page index, the page object and the rectangle on that
 * page. The library builds it through the internal constructor, while the public setters and
 * internal fields let the values change after that.
 */
using System.Drawing;

namespace DradaVexPdf
{
	/// <summary>
	/// Stores layout information for an exported PDF document.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Such object is returned by the PdfConverter class LayoutPdf methods.
	/// </para>
	/// </remarks>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfLayoutInfo
	{
		/// <summary>
		/// Gets index of the last layout page.
		/// </summary>
		public int LastPageIndex
		{
			get { return pageIndex; }
			set { pageIndex = value; }
		}
		/// <summary>
		/// Internal, so code in the same assembly can change the index directly without going
		/// through the property.
		/// </summary>
		internal int pageIndex;

		/// <summary>
		/// Gets the layout page that received layout content.
		/// </summary>
		public PdfPage LastPdfPage
		{
			get { return page; }
			set { page = value; }
		}
		internal PdfPage page;

		/// <summary>
		/// Gets the rectangle in the layouted page that received layout content.
		/// </summary>
		public RectangleF LastPageRectangle
		{
			get { return pageBounds; }
			set { pageBounds = value; }
		}
		internal RectangleF pageBounds;

		/// <summary>
		/// Stores each argument exactly as given, with no range or null checks.
		/// </summary>
		internal PdfLayoutInfo(int pageIndex, PdfPage pdfPage, RectangleF pageRectangle)
		{
			this.pageIndex = pageIndex;
			this.page = pdfPage;
			this.pageBounds = pageRectangle;
		}
	}
}
