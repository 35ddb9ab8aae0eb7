/*
 * Packages what a page-creation handler receives: the page, its zero-based index and whether it is
 * new. Every value is fixed by the internal constructor except the cancel flag. The handler can
 * only set that flag, and only code inside the assembly can read it back.
 */
namespace DradaVexPdf
{
	/// <summary>
	/// Stores the params sent by PdfConverter to the PDF page creating event handler.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfPageCreatingParams
	{
        /// <summary>
        /// Gets the created PDF page.
        /// </summary>
        public PdfPage PdfPage
        {
            get { return pdfPage; }
        }
        private PdfPage pdfPage;

		/// <summary>
		/// Gets the index of the created PDF page.
		/// </summary>
		public int PdfPageNumber
		{
			// Converts the stored zero-based index to a one-based number, so index 0 reports page
			// 1.
			get { return pdfPageIndex + 1; }
		}
		/// <summary>
		/// The constructor always overwrites this initializer, so -1 is never observed through a
		/// public instance.
		/// </summary>
		private int pdfPageIndex = -1;

		/// <summary>
		/// Gets a boolean value indicating if the PDF page was just created.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This property gets value true, if the PDF page is created for the first time.<br/>
		/// If the PDF page was created in a previous PDF converting step, it gets the value false, 
		/// in case if the PdfConverter.AvoidBackwardPageCreating was set to true.
		/// </para>
		/// </remarks>
		public bool IsNewPdfPage
		{
			get { return isNewPdfPage; }
		}
		private bool isNewPdfPage = false;

		/// <summary>
		/// Gets or sets a boolean value indicating if the PDF conversion should be cancelled.
		/// </summary>
		/// <remarks>
		/// <para>
		/// At any moment while converting a document to PDF the conversion can be cancelled 
		/// by setting this property to true.
		/// </para>
		/// </remarks>
		public bool CancelConversion
		{
			// The internal getter makes the flag write-only for handlers: they can request
			// cancellation but cannot read whether it was requested.
			internal get { return cancelConversion; }
			set { cancelConversion = value; }
		}
		private bool cancelConversion = false;

		/// <summary>
		/// Gets the PDF document that is being generated.
		/// </summary>
		public PdfDocument PdfDocument
		{
			get
			{
				// Guards against a null page, so the property returns null instead of throwing a
				// NullReferenceException.
				if (pdfPage == null)
				{
					return null;
				}
				return pdfPage.ParentDocument;
			}
		}

		/// <summary>
		/// Internal, so only the library creates these objects, and the values cannot change
		/// afterwards.
		/// </summary>
		internal PdfPageCreatingParams(PdfPage pdfPage, int pdfPageIndex, bool isNewPdfPage)
		{
			this.pdfPage = pdfPage;
			this.pdfPageIndex = pdfPageIndex;
			this.isNewPdfPage = isNewPdfPage;
		}
	}
}
