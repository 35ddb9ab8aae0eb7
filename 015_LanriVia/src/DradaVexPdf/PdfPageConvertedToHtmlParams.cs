namespace DradaVexPdf
{
	// Summary:
	//     This class contains information about a page converted to HTML event.
	public class PdfPageConvertedToHtmlParams
	{
		/// <summary>
		/// The constructor is internal, so only the library creates these objects. Application code
		/// receives them when the page event fires and cannot build its own.
		/// </summary>
		internal PdfPageConvertedToHtmlParams(PdfPageHtmlCode htmlCode)
		{
			this._htmlCode = htmlCode;
		}

		#region Public properties

		// Summary:
		//     Gets the code of the page converted to HTML.
		public PdfPageHtmlCode PdfPageHtmlCode
		{
			get
			{
				return this._htmlCode;
			}
		}

		#endregion

		#region Private fields

		/// <summary>
		/// Assigned only in the constructor. The property returns the same instance it was given,
		/// with no copy or null check.
		/// </summary>
		PdfPageHtmlCode _htmlCode = null;

		#endregion
	}

}
