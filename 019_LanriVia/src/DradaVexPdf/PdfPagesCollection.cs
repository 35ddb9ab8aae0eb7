using System;
using System.Collections;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents the pages collection of a PDF document.
	/// </summary>
	public class PdfPagesCollection : IEnumerable
	{
		#region Members

		private PdfDocument document;
        
		#endregion

		internal PdfPagesCollection(PdfDocument document)
		{
			this.document = document;          
		}

		/// <summary>
		/// Returns the pages collection enumerator.
		/// </summary>
		/// <returns>The pages collection enumerator.</returns>
		public IEnumerator GetEnumerator()
		{
			return new PageEnumerator(this);
		}

		#region Public Properties

		/// <summary>
		/// Gets the parent PDF document.
		/// </summary>
		public PdfDocument Document
		{
			get { return document; }
		}

		/// <summary>
		/// Gets the number of pages in this PDF document.
		/// </summary>
		public int Count
		{
			get 
			{
                try
                {
                    return document.nativeDocument.Pages.Count;
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
                }
			}
		}
		#endregion


		#region Operator Overload

		/// <summary>
		/// Provides access to page at given zero based index
		/// </summary>
		public PdfPage this[int index]
		{
			get
			{
                LanriVia.CanvasContext page;
                try
                {
                    page = document.nativeDocument.Pages[index];
                    if (page == null)
                        return null;
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
                }

                return PdfPage.Create(document, page);		
			}
			set 
            {
                try
                {
                    document.nativeDocument.Pages[index] = value.backend;
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
                }
			}
		}
		#endregion

		#region Public Methods

        /// <summary>
        /// Add a PDF document page with the document margins.
        /// </summary>
        /// <returns>The PdfPage object that describes the new page</returns>
        public PdfPage AddPage()
        {
            LanriVia.CanvasContext page;
            try
            {
                page = document.nativeDocument.Pages.AddPage(document.Margins.marginValues);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
            }
            return PdfPage.Create(document, page);
        }

        /// <summary>
		/// Add a PDF document page with custom margins.
		/// </summary>
		/// <param name="margins">The margins of the new page</param>
		/// <returns>The PdfPage object that describes the new page</returns>
		public PdfPage AddPage(PdfDocumentMargins margins)
		{
            LanriVia.CanvasContext page;
            try
            {
                page = document.nativeDocument.Pages.AddPage(margins.marginValues);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
            }

            return PdfPage.Create(document, page); 
		}

		/// <summary>
		/// Add a PDF document page with custom page size and margins
		/// </summary>
		/// <param name="size">The page size</param>
		/// <param name="margins">The margins of the new page</param>
		/// <returns>The PdfPage object that describes the new page</returns>
		public PdfPage AddPage(PdfPageSize size, PdfDocumentMargins margins)
		{
            LanriVia.CanvasContext page;
            try
            {
                page = document.nativeDocument.Pages.AddPageWithSize(new System.Drawing.SizeF(size.Width, size.Height), margins.marginValues);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
            }

            return PdfPage.Create(document, page); 
		}

		/// <summary>
		/// Add a PDF document page with size, margins and orientation different from the one in default conversion options
		/// </summary>
		/// <param name="size">The page size</param>
		/// <param name="margins">The margins of the new page</param>
		/// <param name="orientation">The page orientation</param>
		/// <returns>The PdfPage object that describes the new page</returns>
		public PdfPage AddPage(PdfPageSize size, PdfDocumentMargins margins, PdfPageOrientation orientation)
		{
            LanriVia.CanvasContext page;
            try
            {
                page = document.nativeDocument.Pages.AddPageWithOrientation(new System.Drawing.SizeF(size.Width, size.Height),
				    LanriVia.PdfEnumConverter.ToInternalPageOrientation(orientation),
				    margins.marginValues);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
            }

            return PdfPage.Create(document, page); 
		}

        /// <summary>
        /// Insert a PDF document page at the given zero based index 
        /// with size, margins and orientation different from the one in default conversion options
        /// </summary>
        /// <param name="index">The zero based index</param>
        /// <param name="size">The page size</param>
        /// <param name="margins">The margins of the new page</param>
        /// <param name="orientation">The page orientation</param>
        /// <returns>The PdfPage object that describes the new page</returns>
        public PdfPage AddPageAtIndex(int index, PdfPageSize size, PdfDocumentMargins margins, PdfPageOrientation orientation)
        {
            LanriVia.CanvasContext page;
            try
            {
                page = document.nativeDocument.Pages.InsertPage(index, new System.Drawing.SizeF(size.Width, size.Height),
                    LanriVia.PdfEnumConverter.ToInternalPageOrientation(orientation),
                    margins.marginValues);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
            }

            return PdfPage.Create(document, page);
        }

        /// <summary>
        /// Add a PDF document page
        /// </summary>
        /// <param name="page">The page to add</param>
        public int AddPage(PdfPage page)
        {
            try
            {
                return document.nativeDocument.Pages.Add(page.backend);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
            }
        }

        /// <summary>
        /// Add a PDF document page at the given index
        /// </summary>
        /// <param name="page">The page to add</param>
        /// <param name="index">The index where to add the page</param>
        public void AddPageAtIndex(int index, PdfPage page)
        {
            try
            {
                document.nativeDocument.Pages.Insert(index, page.backend);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
            }
        }
        #endregion


        /// <summary>
        /// Returns the index of the given page instance
        /// </summary>
        /// <param name="page">The page instance</param>
        /// <returns>The zero based index</returns>
        public int IndexOf(PdfPage page)
        {
            try
            {
                return document.nativeDocument.Pages.IndexOf(page.backend);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
            }
        }

        /// <summary>
        /// Removes the given page
        /// </summary>
        /// <param name="page">The page to remove</param>
        public void Remove(PdfPage page)
        {
            try
            {
                document.nativeDocument.Pages.Remove(page.backend);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
            }
        }

        /// <summary>
        /// Removes the page at given index
        /// </summary>
        /// <param name="index">The zero based index</param>
        public void Remove(int index)
        {
            try
            {
                Remove(this[index]);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
            }
        }

        /// <summary>
        /// Enumerator for the PDF document pages collection
        /// </summary>
        private class PageEnumerator : IEnumerator
        {
            private PdfPagesCollection enumerable;
            private IEnumerator enumerator;

            public PageEnumerator(PdfPagesCollection enumerable)
            {
                try
                {
                    this.enumerable = enumerable;
                    this.enumerator = ((System.Collections.IEnumerable)enumerable.Document.nativeDocument.Pages).GetEnumerator();
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
                }
            }

            public bool MoveNext()
            {
                try
                {
                    return enumerator.MoveNext();
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
                }
            }

            public void Reset()
            {
                try
                {
                    enumerator.Reset();
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
                }
            }

            public object Current
            {
                get
                {
                    try
                    {
                        return PdfPage.Create(enumerable.Document, (LanriVia.CanvasContext)enumerator.Current);
                    }
                    catch
                    {
                        throw new DradaVexPdfException(String.Format(HtmlConstants.ErrorMessageResourceKeyPattern, ErrorCodes.ExceptionInLibrary));
                    }
                }
            }
        }	
	}
}
