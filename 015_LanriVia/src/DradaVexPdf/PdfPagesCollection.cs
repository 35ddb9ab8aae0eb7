using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Drawing;

namespace DradaVexPdf
{
	/// <summary>
	/// The collection of pages in a PDF document
	/// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfPagesCollection : IEnumerable
	{
        PdfDocument _document;
		/// <summary>
		/// Internal constructor
		/// </summary>
		/// <param name="document">The document</param>
		internal PdfPagesCollection(PdfDocument document)
		{
			_document = document;
		}

		/// <summary>
		/// Returns an object that can be used to enumerate this collection
		/// </summary>
		/// <returns>IEnumerator object</returns>
		public IEnumerator GetEnumerator()
		{
			return new PageEnumerator(this);
		}

		/// <summary>
		/// Returns the parent PDF document
		/// </summary>
		public PdfDocument Document
		{
			get
			{
				return _document;
			}
		}

		/// <summary>
		/// Returns the total number of pages
		/// </summary>
		public int Count
		{
			get
			{
				try
				{
					return _document.m_doc.GetPagesCollection().Count;
				}
				catch
				{
					throw new DradaVexPdfException("Error encountered while trying to get the total number of pages from pages collection");
				}
			}
		}

		/// <summary>
		/// Get the page at the specified index
		/// </summary>
		/// <param name="index">The page index (zero based)</param>
		/// <returns>PdfPage object</returns>
		public PdfPage this[int index]
		{
			get
			{
				LanriVia.IElementKey item;

				// get page
				try
				{
					item = _document.m_doc.GetPagesCollection().GetPage(index);
				}
				catch
				{
					throw new DradaVexPdfException("Error encountered while trying to get the page");
				}

				// page is null
				if (item == null)
				{
					return null;
				}

                // create PdfPage and return
				return PdfPage.Create(_document, item);
			}
			set
			{
				try
				{
					// set page
					_document.m_doc.GetPagesCollection().SetPage(index, value.m_page);
				}
				catch
				{
					throw new DradaVexPdfException("Error encountered while trying to set the page");
				}
			}
		}

		/// <summary>
		/// Add a page with the margins of the document
		/// </summary>
		/// <returns>PdfPage object</returns>
		public PdfPage AddPage()
		{
			LanriVia.IElementKey item;

			// add a page
			try
			{
				item = _document.m_doc.GetPagesCollection().AddPage(_document.Margins.margins);
			}
			catch
			{
				throw new DradaVexPdfException("Error encountered while trying to add page");
			}

			// create PdfPage and return
			return PdfPage.Create(_document, item);
		}

		/// <summary>
		/// Add a page with the margins specified as parameter
		/// </summary>
		/// <param name="margins">Margins for new page</param>
		/// <returns>PdfPage object</returns>
		public PdfPage AddPage(PdfDocumentMargins margins)
		{
			LanriVia.IElementKey item;

			// add a page
			try
			{
				item = _document.m_doc.GetPagesCollection().AddPage(margins.margins);
			}
			catch
			{
				throw new DradaVexPdfException("Error encountered while trying to add page");
			}

			// create PdfPage and return
			return PdfPage.Create(_document, item);
		}


		/// <summary>
		/// Add a page with specified size and margins
		/// </summary>
		/// <param name="size">Page size</param>
		/// <param name="margins">Margins for new page</param>
		/// <returns>PdfPage object</returns>
		public PdfPage AddPage(PdfPageSize size, PdfDocumentMargins margins)
		{
			LanriVia.IElementKey item;

			// add a page
			try
			{
				item = _document.m_doc.GetPagesCollection().AddPage(new SizeF(size.Width, size.Height), margins.margins);
			}
			catch
			{
				throw new DradaVexPdfException("Error encountered while trying to add page");
			}

			// create PdfPage and return
			return PdfPage.Create(_document, item);
		}

		/// <summary>
		/// Add a page with specified size, orientation and margins
		/// </summary>
		/// <param name="size">Page size</param>
		/// <param name="margins">Margins for new page</param>
		/// <param name="orientation">Page orientation</param>
		/// <returns>PdfPage object</returns>
		public PdfPage AddPage(PdfPageSize size, PdfDocumentMargins margins, PdfPageOrientation orientation)
		{
			LanriVia.IElementKey item;

			// add a page
			try
			{
				item = _document.m_doc.GetPagesCollection().AddPage(new SizeF(size.Width, size.Height), LanriVia.PdfEnumMapper.ToPageOrientationCode(orientation), margins.margins);
			}
			catch
			{
                throw new DradaVexPdfException("Error encountered while trying to add page");
			}

			// create PdfPage and return
			return PdfPage.Create(_document, item);
		}

		/// <summary>
		/// Add a page with specified size, orientation and margins at the specified index in this collection
		/// </summary>
		/// <param name="index">Index where the new page is inserted</param>
		/// <param name="size">Page size</param>
		/// <param name="margins">Margins for new page</param>
		/// <param name="orientation">Page orientation</param>
		/// <returns>PdfPage object</returns>
		public PdfPage AddPageAtIndex(int index, PdfPageSize size, PdfDocumentMargins margins, PdfPageOrientation orientation)
		{
			LanriVia.IElementKey item;

			// add a page
			try
			{
				item = _document.m_doc.GetPagesCollection().AddPage(index, new SizeF(size.Width, size.Height), LanriVia.PdfEnumMapper.ToPageOrientationCode(orientation), margins.margins);
			}
			catch
			{
				throw new DradaVexPdfException("Error encountered while trying to add page");
			}

			// create PdfPage and return
			return PdfPage.Create(_document, item);
		}

		/// <summary>
		/// Add the specified page at the end of this collection
		/// </summary>
		/// <param name="page">The PDF page to be added</param>
		/// <returns>The index of the added page</returns>
		public int AddPage(PdfPage page)
		{
			int index;

			// add a page
			try
			{
				index = _document.m_doc.GetPagesCollection().Add(page.m_page);
			}
			catch
			{
				throw new DradaVexPdfException("Error encountered while trying to add page");
			}

			return index;
		}

		/// <summary>
		/// Insert the specified page in this collection at the specified index
		/// </summary>
		/// <param name="index">Index where the page is inserted</param>
		/// <param name="page">The PDF page to be inserted</param>
		public void AddPageAtIndex(int index, PdfPage page)
		{
			// add a page
			try
			{
				_document.m_doc.GetPagesCollection().AddPage(index, page.m_page);
			}
			catch
			{
				throw new DradaVexPdfException("Error encountered while trying to add page at index");
			}
		}

		/// <summary>
		/// Get the index of the specified PDF page in this collection
		/// </summary>
		/// <param name="page">The PDF page</param>
		/// <returns>The index of the page</returns>
		public int IndexOf(PdfPage page)
		{
			int index;

			// try to find
			try
			{
				index = _document.m_doc.GetPagesCollection().IndexOf(page.m_page);
			}
			catch
			{
				throw new DradaVexPdfException("Error encountered while trying to get the index of the page");
			}

			return index;
		}

		/// <summary>
		/// Remove the specified page from this collection
		/// </summary>
		/// <param name="page">The PDF page</param>
		public void Remove(PdfPage page)
		{
			// try to remove
			try
			{
				_document.m_doc.GetPagesCollection().Remove(page.m_page);
			}
			catch
			{
				throw new DradaVexPdfException("Error encountered while trying to remove page");
			}
		}

		/// <summary>
		/// Remove the page at the specified index from this collection
		/// </summary>
		/// <param name="index">The index of page to be removed</param>
		public void Remove(int index)
		{
			// remove the page at index
			try
			{
				Remove(this[index]);
			}
			catch
			{
				throw new DradaVexPdfException("Error encountered while trying to remove page at index");
			}
		}

        private class PageEnumerator : IEnumerator
        {
            PdfPagesCollection _pages;
            IEnumerator _pagesEnumerator;

            public PageEnumerator(PdfPagesCollection pages)
            {
                try
                {
                    _pages = pages;
                    _pagesEnumerator = pages.Document.m_doc.GetPagesCollection().GetPages();
                }
                catch
                {
                    throw new DradaVexPdfException("Error encountered while trying to get the enumerator from Pages collection");
                }
            }

            #region IEnumerator Members

            public bool MoveNext()
            {
                try
                {
                    return _pagesEnumerator.MoveNext();
                }
                catch
                {
                    throw new DradaVexPdfException("Error encountered while trying to move to next item");
                }
            }

            public void Reset()
            {
                try
                {
                    _pagesEnumerator.Reset();
                }
                catch
                {
                    throw new DradaVexPdfException("Error encountered while trying to reset");
                }
            }

            public object Current
            {
                get
                {
                    try
                    {
                        return PdfPage.Create(_pages.Document, (LanriVia.IElementKey)(_pagesEnumerator.Current));
                    }
                    catch
                    {
                        throw new DradaVexPdfException("Error encountered while trying to get the current item");
                    }
                }
            }

            #endregion
        }
    }
}
