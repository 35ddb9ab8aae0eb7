using System;
using System.Drawing;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents the extracted image from a pdf page
	/// </summary>
	public class ExtractedPdfImage : IDisposable
	{
		#region Members

		/// <summary>
		/// Store the image object
		/// </summary>
        private Image image = null;

		/// <summary>
		/// Store the PDF page number where was extracted the image from
		/// </summary>
		private int pageNumber = -1;
		#endregion


		#region Constructors

		/// <summary>
		/// Default ExtractedPdfImage constructor
		/// </summary>
		/// <param name="img">Extracted image</param>
		/// <param name="pdfPageNo">PDF page number where the image was extracted</param>
		internal ExtractedPdfImage(Image img, int pdfPageNo)
		{
			image = img;
			pageNumber = pdfPageNo;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Returns the image object
		/// </summary>
		public Image ImageObject
		{
			get { return image; }
		}


		/// <summary>
		/// Returns the PDF page number where the image was extracted from
		/// </summary>
		public int PdfPageNumber
		{
			get { return pageNumber; }
		}
		#endregion


		#region IDisposable methods

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (image != null)
				{
					image.Dispose();
					image = null;
				}
			}
		}

		/// <summary>
		/// Dispose the image
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

	}
}
