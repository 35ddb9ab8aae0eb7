namespace DradaVexPdf
{
	/// <summary>
	/// Provides data for the <see cref="PdfHtml.PdfImageExtracted"/> event.
	/// </summary>
    public class PdfImageExtractedParams
	{
		private ExtractedPdfImage extractedPdfImage;

		internal PdfImageExtractedParams(ExtractedPdfImage extractedPdfImage)
		{
			this.extractedPdfImage = extractedPdfImage;
		}

		/// <summary>
		/// Gets the extracted image.
		/// </summary>
		public ExtractedPdfImage ExtractedPdfImage
		{
			get { return extractedPdfImage; }
		}
	}
}
