using System.Collections;
using System.IO;

namespace DradaVexPdf
{
    /// <summary>
    /// This class encapsulates the table of contents to be added to a document generated from Html
    /// </summary>
    public class PdfDocTableOfContents : PdfTableOfContents
    {
		#region Class Members

        /// <summary>
        /// Entries keep call order; each holds a PdfDocument, a file path string or a Stream, so
        /// readers must check the type of the first item. Duplicates are allowed and queued again.
        /// </summary>
        internal ArrayList PendingInsertions = new ArrayList ();

		/// <summary>
		/// Both options default to true.
		/// </summary>
		bool _closeAdditionalDocuments = true;
		bool _newSectionForEachHtml = true;

		#endregion

		#region Public API

        /// <summary>
        /// Inserts a PDF document from memory before the main document
        /// </summary>
        /// <param name="pdfDocument">the PDF document to be inserted</param>
        /// <param name="applyHeaderFooter">specifies if the header and footer should be added to the inserted pages</param>
        /// <param name="applyHeaderInFirstPage">specifies if the header should be added for the first page of the inserted document</param>
        /// <param name="applyFooterInFirstPage">specifies if the footer should be added for the first page of the inserted document</param>
        public void InsertPdfDocumentBefore (PdfDocument pdfDocument, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{
			// A null document is ignored silently rather than queued or rejected with an
			// exception.
			if (pdfDocument == null)
				return;

			// Each entry is a four-item list in fixed order: source, header/footer flag,
			// header-on-first-page flag, footer-on-first-page flag. Whatever consumes
			// PendingInsertions reads by position, so the order must match across all three insert
			// methods.
			ArrayList pdfDocumentInfo = new ArrayList ();
			pdfDocumentInfo.Add (pdfDocument);
            // Header and footer are never applied to inserted pages while ExclusivePageNumbering
            // is set, whatever the caller passed; the flag is read now, so changing
            // ExclusivePageNumbering later does not affect entries already queued.
            pdfDocumentInfo.Add (applyHeaderFooter && ExclusivePageNumbering == false);
			pdfDocumentInfo.Add (applyHeaderInFirstPage);
			pdfDocumentInfo.Add (applyFooterInFirstPage);
			PendingInsertions.Add (pdfDocumentInfo);
		}

        /// <summary>
        /// Inserts a document in the form of a PDF File on local file system or a network path before the main document
        /// </summary>
        /// <param name="pdfFile">the PDF file containing the PDF document</param>
        /// <param name="applyHeaderFooter">specifies if the header and footer should be added to the inserted pages</param>
        /// <param name="applyHeaderInFirstPage">specifies if the header should be added for the first page of the inserted document</param>
        /// <param name="applyFooterInFirstPage">specifies if the footer should be added for the first page of the inserted document</param>
        public void InsertPdfFileBefore (string pdfFile, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{
			// Only null is skipped; an empty or missing path is still queued and fails only when
			// the entry is processed.
			if (pdfFile == null)
				return;

			ArrayList pdfDocumentInfo = new ArrayList ();
			pdfDocumentInfo.Add (pdfFile);
            pdfDocumentInfo.Add (applyHeaderFooter && ExclusivePageNumbering == false);
			pdfDocumentInfo.Add (applyHeaderInFirstPage);
			pdfDocumentInfo.Add (applyFooterInFirstPage);
			PendingInsertions.Add (pdfDocumentInfo);
		}

        /// <summary>
        /// Inserts a document in the form of a PDF File in a stream before the main document
        /// </summary>
        /// <param name="pdfStream">the PDF stream containing the PDF document</param>
        /// <param name="applyHeaderFooter">specifies if the header and footer should be added to the inserted pages</param>
        /// <param name="applyHeaderInFirstPage">specifies if the header should be added for the first page of the inserted document</param>
        /// <param name="applyFooterInFirstPage">specifies if the footer should be added for the first page of the inserted document</param>
        public void InsertPdfStreamBefore (Stream pdfStream, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{
			if (pdfStream == null)
				return;

			ArrayList pdfDocumentInfo = new ArrayList ();
			// The stream is stored as given, not read or copied, so it must stay open and readable
			// until the entry is processed.
			pdfDocumentInfo.Add (pdfStream);
            pdfDocumentInfo.Add (applyHeaderFooter && ExclusivePageNumbering == false);
			pdfDocumentInfo.Add (applyHeaderInFirstPage);
			pdfDocumentInfo.Add (applyFooterInFirstPage);
			PendingInsertions.Add (pdfDocumentInfo);
		}

		/// <summary>
		/// Gets or sets a value indicating if the additional documents should be closed in order to free resources
		/// </summary>
		public bool CloseAdditionalDocuments
		{
			get { return _closeAdditionalDocuments; }
			set { _closeAdditionalDocuments = value; }
		}

		/// <summary>
        /// Gets or sets a value indicating if a new section should be created for each additional Html document
		/// </summary>
		public bool NewSectionForEachHtml
		{
			get { return _newSectionForEachHtml; }
			set { _newSectionForEachHtml = value; }
		}

		#endregion
	}
}
