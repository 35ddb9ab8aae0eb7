namespace DradaVexPdf
{
	/// <summary>
	/// Parameters of OnImageExtracted event.
	/// </summary>
	public class PdfImageExtractedParams
	{
		private ExtractedPdfImage extractedPdfImage = null;

		/// <summary>
		/// The image is kept as the same reference passed in; this wrapper adds no copy or checks,
		/// so null passes through.
		/// </summary>
		internal PdfImageExtractedParams(ExtractedPdfImage extractedPdfImage)
		{
			this.extractedPdfImage = extractedPdfImage;
		}

		/// <summary>
		/// Gets the parameters of extracted PDF image
		/// </summary>
		public ExtractedPdfImage ExtractedPdfImage
		{
			get { return extractedPdfImage; }
		}
	}
}
