namespace DradaVexPdf
{
	// Summary:
	//     This class contains information about a page rasterized event.
	public class PdfPageRasterizedParams
	{
		/// <summary>
		/// The constructor is internal, so only the library creates these objects. The image is
		/// passed in once and never replaced afterwards.
		/// </summary>
		internal PdfPageRasterizedParams(PdfPageRasterImage rasterImage)
		{
			this._rasterImage = rasterImage;
		}

		#region Public properties

		// Summary:
		//     Gets the rasterized image of the page.
		public PdfPageRasterImage PdfPageRasterImage
		{
			get
			{
				return this._rasterImage;
			}
		}

		#endregion

		#region Private fields

		/// <summary>
		/// Assigned only in the constructor. The property hands back this reference unchanged, so a
		/// null argument reaches the event handler as null.
		/// </summary>
		PdfPageRasterImage _rasterImage = null;

		#endregion
	}

}
