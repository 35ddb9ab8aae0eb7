using System;
using System.Drawing;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents an image extracted from a PDF document.
	/// </summary>
    public class ExtractedPdfImage : IDisposable
    {
		private Image imageObject;
		private int pdfPageNumber;

		internal ExtractedPdfImage(Image imageObject, int pdfPageNumber)
		{
			this.imageObject = imageObject;
			this.pdfPageNumber = pdfPageNumber;
		}

		/// <summary>
		/// Gets a reference to the extracted image object. The code receiving this object has ownership of it and is responsible for disposing it.
		/// </summary>
		public Image ImageObject
		{
			get { return imageObject; }
		}

		/// <summary>
		/// Gets the index of the PDF page containing the extracted image. The first page is indexed 1.
		/// </summary>
		public int PdfPageNumber
		{
			get { return pdfPageNumber; }
		}

		#region Dispose pattern

		/// <summary>
		/// Releases the resources used by this ExtractedPdfImage object.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing) {
				// get rid of managed resources
				if (imageObject != null) {
					imageObject.Dispose();
					imageObject = null;
				}
			}
		}
		#endregion

		/// <summary>
		/// Releases the resources used by this ExtractedPdfImage object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
