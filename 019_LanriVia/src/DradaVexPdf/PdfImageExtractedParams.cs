namespace DradaVexPdf
{
	/// <summary>
	/// Extracted image parameters
	/// </summary>
	public class PdfImageExtractedParams
	{
		#region Members
        private ExtractedPdfImage extractedImage = null;
		#endregion


		#region Constructor

		/// <summary>
		/// The ImageExtractedParams default constructor
		/// </summary>
		/// <param name="extractedImage">The extracted image</param>
		internal PdfImageExtractedParams(ExtractedPdfImage extractedImage)
		{
			this.extractedImage = extractedImage;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets the image extracted
		/// </summary>
		public ExtractedPdfImage ExtractedPdfImage
		{
			get { return extractedImage; }
		}
		#endregion

	}
}
