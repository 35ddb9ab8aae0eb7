/*
 * Presents the pages of a PDF page tree as an indexed collection and keeps the tree consistent
 * when pages are removed or inserted. The constructor resolves the tree's root dictionary through
 * the writer, reads its page count and fills the list by resolving each index. FindPage walks the
 * tree by subtree counts, returns the page dictionary and records the chain of ancestor
 * dictionaries it passed through. RemoveItem and InsertItem use that chain to adjust each
 * ancestor's count and queue the changed objects on the writer. Cached pages are cleared after
 * each change because later indexes shift.
 */
using System;
using System.Collections;

namespace LanriVia
{
    internal class RepeatingCanvasPage : PageCollection
	{
		private int                  m_pagesCount;
		private PdfWriter            m_writer;
		private PdfDictionary        m_mainContent;
		/// <summary>
		/// Ancestor dictionaries recorded by the most recent FindPage call, starting with
		/// m_mainContent; RemoveItem and InsertItem adjust the count in each one.
		/// </summary>
		private ArrayList            m_templatesByPage;
        private bool                 m_pageEventForCurrentPageWasProcessed;
        private bool                 m_containsPlaceHolder;
        /// <summary>
        /// Cache from page index to resolved page object, filled by GetPage and cleared whenever a
        /// removal or insertion shifts indexes.
        /// </summary>
        private Hashtable            m_templateByPageNumber = new Hashtable();

        public RepeatingCanvasPage(PdfContext A_0, PdfWriter A_1)
            : base(A_0)
		{
			// A writer is required: every object here is resolved and queued through it, so a null
			// writer throws instead.
			if (A_1 != null)
			{
				m_writer = A_1;
                IPdfObject contentsObject = A_0.mr().jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
                m_mainContent = A_1.WriteObject(contentsObject) as PdfDictionary;
                RootGroup = new RepeatingCanvasEvent(m_mainContent, this, ᜑ().mr());
				// When the entry is held as a ContentElement, the resolved root is linked to
				// RootGroup and the entry is replaced by a new ContentElement wrapping RootGroup;
				// otherwise RootGroup is stored directly.
				if (contentsObject is ContentElement)
				{
					m_writer.LinkObjects(m_mainContent, RootGroup);

					ContentElement placeholder = new ContentElement(RootGroup);
	                A_0.mr().ᜰ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), placeholder);
				}
				else
				{
                    A_0.mr().ᜰ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), RootGroup);
				}

				m_pagesCount = CountPages();

				for (int i = 0; i < m_pagesCount; i++)
					InnerList.Add(GetPage(i));

				return;
			}

			throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
		}

		internal override RepeatingCanvasEvent GetRootGroup()
		{
			// Only the first call does any work; after that the flag makes this return RootGroup
			// unchanged.
			if (m_pageEventForCurrentPageWasProcessed)
				return RootGroup;

			if (ContentElement.ᜃ(ᜑ().mr().jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11)) as ContentElement, null))
				m_writer.QueueObject(RootGroup);
			else
				m_writer.QueueObject(ᜑ().mr());

			m_pageEventForCurrentPageWasProcessed = true;

			// The enumerator is disposed in the finally block, as a foreach loop would do, even if
			// setting an entry throws.
			IPageEnumerator pages = GetEnumerator();
			try
			{
				while (pages.MoveNext())
				{
					RepeatingCanvas5 template = (RepeatingCanvas5)pages.ᨸ();
					if (template != null)
						((PdfDictionary)template).ᜰ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), new ContentElement(RootGroup));
				}
			}
			finally
			{
				IDisposable disposable = pages as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}

			return RootGroup;
		}

		public bool IsEnabled
		{
			// Backed by the flag FindPage sets whenever it meets a tree node that carries a count
			// entry.
			get { return m_containsPlaceHolder; }
			set { m_containsPlaceHolder = value; }
		}

		public PdfWriter ObjectTable
		{
			get { return m_writer; }
		}

		protected override void InitializeRootGroup()
		{
		}
		#region RepeatingContent Methods

        public override void RemoveItem(AnnotationParent A_0)
		{
			PdfPageObject page = A_0 as PdfPageObject;
			if (page == null)
			{
				base.RemoveItem(A_0);
				return;
			}

			IPdfObject kidsObject;
            PdfDictionary parent;
			// FindPage runs here for its side effect of filling m_templatesByPage with the
			// ancestors of the page being removed.
			ElementList kids = GetKids(page, out kidsObject, out parent);
            FindPage(IndexOfPage(A_0));
			ArrayList dictionaries = m_templatesByPage;

			if (kids == null)
				return;

            ((PdfDictionary)(A_0 as RepeatingCanvas5)).ᜰ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), page.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)));
			kids.Remove(new ContentElement(page));

			// If the kids list was held as a ContentElement, the list object itself is queued;
			// otherwise the dictionary that contains it inline is queued.
			if (kidsObject is ContentElement)
				m_writer.QueueObject(kids);
			else
				m_writer.QueueObject(parent);

			// Each ancestor's subtree count drops by one, and each is queued by the same
			// held-or-inline rule as the kids list.
			foreach (PdfDictionary pdfDictionary in dictionaries)
			{
				IPdfObject countObject = pdfDictionary.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
				IntegerElement count = m_writer.WriteObject(countObject) as IntegerElement;
				count.ᜄ(count.ᜄ() - 1);

				if (countObject is ContentElement)
					m_writer.QueueObject(count);
				else
					m_writer.QueueObject(pdfDictionary);
			}

			m_pagesCount--;
			// Indexes after the removed page have shifted, so cached entries would point to the
			// wrong pages.
			m_templateByPageNumber.Clear();
		}

        public override void InsertItem(int A_0, AnnotationParent A_1)
		{
			PdfPageObject page = GetPageAt(A_0) as PdfPageObject;
			ContentElement placeholder = new ContentElement(page);

			if (page == null)
			{
				base.InsertItem(A_0, A_1);
				return;
			}

			IPdfObject kidsObject;
            PdfDictionary parent;
			ElementList kids = GetKids(page, out kidsObject, out parent);
            FindPage(A_0);
			ArrayList dictionaries = m_templatesByPage;

			if (kids == null)
				return;

            ((PdfDictionary)(A_1 as RepeatingCanvas5)).ᜰ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), page.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));
            // The new element replaces the slot found by locating the ContentElement that wraps
            // the page currently at A_0.
            int idx = kids.IndexOf(placeholder);
            kids.SetElementAt(idx, new ContentElement(A_1 as IPdfObject));

			if (kidsObject is ContentElement)
				m_writer.QueueObject(kids);
			else
				m_writer.QueueObject(parent);

            // Each ancestor's subtree count rises by one, using the same queueing rule as in
            // RemoveItem.
            foreach (PdfDictionary pdfDictionary in dictionaries)
            {
				IPdfObject countObject = pdfDictionary.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
				IntegerElement count = m_writer.WriteObject(countObject) as IntegerElement;
				count.ᜄ(count.ᜄ() + 1);

				if (countObject is ContentElement)
					m_writer.QueueObject(count);
				else
					m_writer.QueueObject(pdfDictionary);
            }

            m_pagesCount++;
            m_templateByPageNumber.Clear();
		}
		#endregion

		private int CountPages()
		{
			var mainContentName = m_mainContent.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			// The integer found through m_mainContent is truncated to int and becomes
			// m_pagesCount.
			return (int)(m_writer.WriteObject(mainContentName) as IntegerElement).ᜄ();
		}

		private AnnotationParent GetPage(int A_0)
		{
			// On a cache miss the page is resolved through FindPage, given the document from ᜑ(),
			// and cached under its index.
			AnnotationParent pdfDocumentObject = m_templateByPageNumber[A_0] as AnnotationParent;

			if (pdfDocumentObject == null)
			{
				pdfDocumentObject = FindPage(A_0) as RepeatingCanvas5;
				(pdfDocumentObject as RepeatingCanvas5).SetDocument(ᜑ());
				m_templateByPageNumber[A_0] = pdfDocumentObject;
			}

			return pdfDocumentObject;
		}

        private int IndexOfPage(AnnotationParent hqDocObject)
		{
			// Scans from index 0 and compares by reference, so the result is the position of that
			// exact object.
			int i = 0;
			while (!ReferenceEquals(GetPageAt(i), hqDocObject))
				i++;

			return i;
		}

		private bool IsOutOfRange(int A_0)
		{
			// For example, with m_pagesCount 5 the valid indexes are 0 through 4, so -1 and 5 are
			// out of range.
			if (A_0 < 0)
				return true;
			return A_0 >= m_pagesCount;
		}

		/// <summary>
		/// The walk is depth-first. Nodes with a count entry are skipped whole when their pages all
		/// come before A_0 and entered otherwise, and nodes without one count as a single page. For
		/// example, if the root holds X with count 3 and Y with count 2 and A_0 is 4, X moves i to
		/// 3. Y is entered, its first page moves i to 4, and its second page is found, leaving
		/// [root, Y] as the path.
		/// </summary>
		private PdfDictionary FindPage(int A_0)
		{
			ArrayList dictionaries = new ArrayList();
			dictionaries.Add(m_mainContent);

			if (A_0 < 0)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

			bool found = false;
			int i = 0;
			Stack cursors = new Stack();
			PdfDictionary dict = null;

			IPdfObject current = m_mainContent.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			ElementList next = m_writer.WriteObject(current) as ElementList;
			current = m_mainContent.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			ElementList previous = m_writer.WriteObject(current) as ElementList;

			PageCursor cursor = new PageCursor(next, previous, 0);

			while (!found && !IsOutOfRange(i))
			{
				while (cursor.Position < cursor.Head.Count)
				{
					current = cursor.Head.ElementAt(cursor.Position);
					dict = m_writer.WriteObject(current) as PdfDictionary;
					current = dict.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

					if (current != null)
					{
						m_containsPlaceHolder = true;
						int count = (int)(m_writer.WriteObject(current) as IntegerElement).ᜄ();

						if (i + count <= A_0)
						{
							i += count;
							cursor.Position++;
							continue;
						}

						// A node already on the current path means the tree loops back on itself,
						// so the walk throws.
						foreach (object ancestor in dictionaries)
						{
							if (ReferenceEquals(ancestor, dict))
								throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
						}

						dictionaries.Add(dict);
						// The position advances before the cursor is pushed, so that when the
						// child list is finished the walk resumes after this node.
						cursor.Position++;
						cursors.Push(cursor);

						next = m_writer.WriteObject(dict.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9))) as ElementList;
						previous = m_writer.WriteObject(dict.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9))) as ElementList;
						if (previous == null)
							previous = cursor.Tail;

						cursor = new PageCursor(next, previous, 0);
						break;
					}

					if (A_0 != i)
					{
						i++;
						cursor.Position++;
						continue;
					}

					found = true;
					break;
				}

				// When a list is finished, the walk returns to the parent cursor saved on the
				// stack.
				if (cursor.Head.Count <= cursor.Position)
					cursor = (PageCursor)cursors.Pop();
			}

			m_templatesByPage = dictionaries;
			return dict;
		}

		private ElementList GetKids(AnnotationParent A_0, out IPdfObject A_1, out PdfDictionary A_2)
		{
			PdfDictionary valueAsPdfDic = A_0 as PdfDictionary;
			var current = valueAsPdfDic.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			// The raw entry is resolved to the page's containing dictionary, and that dictionary's
			// entry is resolved to the kids list. A_1 receives the raw entry read from the
			// containing dictionary, or the resolved object when it is not a dictionary. Callers
			// test whether A_1 is a ContentElement to decide what to queue.
			current = m_writer.WriteObject(current);
			valueAsPdfDic = current as PdfDictionary;

			ElementList kids = null;
			if (valueAsPdfDic != null)
			{
				current = valueAsPdfDic.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				kids = m_writer.WriteObject(current) as ElementList;
			}

			A_1 = current;
			A_2 = valueAsPdfDic;

			return kids;
		}

		/// <summary>
		/// Because this is a struct, each cursor pushed onto the stack is a copy, so later changes
		/// to the working cursor do not alter the saved one.
		/// </summary>
		private struct PageCursor
		{
			public ElementList Head;
			public ElementList Tail;
			public int Position;

			public PageCursor(ElementList A_0, ElementList A_1, int A_2)
			{
				Head = A_0;
				Tail = A_1;
				Position = A_2;
			}
		}
	}
}
