namespace DradaVexPdf
{
    /// <summary>
    /// Encapsulates the document footer, a simple canvas that is repeated for each page in the document at the bottom
    /// </summary>
    public class PdfDocumentFooter : PdfRepeatCanvas
    {
		#region Constructors

		/// <summary>
		/// Create a new document footer
		/// </summary>
		/// <param name="pDFDocument">The PDF document owner</param>
		/// <param name="renderer">The renderer owner</param>
		internal PdfDocumentFooter(PdfDocument pDFDocument, LanriVia.RepeatingCanvas2 renderer)
		{
			this.document = pDFDocument;
			this.canvasCore = renderer;
			this.nativeCanvas = renderer.GetCanvasContent();
		}

		#endregion
	}
}
