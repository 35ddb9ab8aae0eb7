/*
 * Keeps a document's ordered list of pages, loading the pages on demand and routing adds, inserts
 * and removals through the inherited object list. Pages that belong to another document are copied
 * into this one first, and each copy is linked back to the page it came from. Removing a page also
 * unwraps any element in the document's tree whose source is that page or a page it was copied
 * from. A relayout handler registered in the constructor lays out every page again.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;

using DradaVexPdf;

namespace LanriVia
{
	[Serializable]
	[DefaultMember("Item")]
	internal class PageCollection : ElementListBase, ElementIterator, System.Collections.ICollection, System.Collections.IEnumerable
	{
		/// <summary>
		/// Shared group that every page created or copied by this collection is bound to; it is set
		/// up and registered in the constructor before any page exists.
		/// </summary>
		protected RepeatingCanvasEvent RootGroup;

		[SpecialName]
		public virtual AnnotationParent GetPageAt(int index)
		{
			// An empty list makes the owner document load its pages before the lookup, so the
			// first read of a lazily loaded document does not fail.
			if (Count == 0)
			{
				this.GetOwnerDocument().EnsurePagesLoaded();
			}
			return (AnnotationParent)this.GetObject(index);
		}

		[SpecialName]
		public virtual void SetPageAt(int index, AnnotationParent page)
		{
			base.SetObject(index, page as IPdfObject);
		}

		[SpecialName]
		internal virtual RepeatingCanvasEvent GetRootGroup() => RootGroup;

		public PageCollection(PdfContext document)
			: base(document)
		{
			// The root group has to exist before the relayout handler can fire or any page can be
			// created.
			InitializeRootGroup();
			document.AddRelayoutHandler(OnRelayout);
		}

		public int Add(AnnotationParent page)
		{
			if (page == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			// A page that is already present is not added twice; its current index is returned.
			if (ContainsPage(page))
			{
				return IndexOfPage(page);
			}
			ResetPageState();
			GetRootGroup();
			RepeatingCanvas5 canvas = page as RepeatingCanvas5;
			// A page from another document is replaced by a copy owned by this document. The copy
			// keeps a parent link to the source page, and the registry records the source-to-copy
			// pair. The index returned is the copy's.
			if (this.GetOwnerDocument() != page.GetDocument())
			{
				canvas = (page as RepeatingCanvas5).CreateCopy(this.GetOwnerDocument(), GetRootGroup());
				canvas.SetInitialized(true);
				canvas.RecalculateContentSize();
				canvas.SetParentCanvas(page as RepeatingCanvas5);
				this.GetOwnerDocument().GetCopyRegistry().Register(page as IPdfObject, (IPdfObject)canvas);
			}
			base.AddObject((IPdfObject)canvas);
			return IndexOfPage(canvas);
		}

		public void InsertPage(int index, AnnotationParent page)
		{
			if (page == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			this.ResetPageState();
			GetRootGroup();
			RepeatingCanvas5 canvas = page as RepeatingCanvas5;
			if (this.GetOwnerDocument() != page.GetDocument())
			{
				canvas = (page as RepeatingCanvas5).CreateCopy(this.GetOwnerDocument(), GetRootGroup());
				canvas.SetInitialized(true);
				canvas.RecalculateContentSize();
				canvas.SetParentCanvas(page as RepeatingCanvas5);
				this.GetOwnerDocument().GetCopyRegistry().Register(page as IPdfObject, (IPdfObject)canvas);
			}
			base.InsertObject(index, (IPdfObject)canvas);
		}

		public void Remove(AnnotationParent page)
		{
			if (page == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			this.ResetPageState();
			GetRootGroup();
			// Errors while unlinking references are discarded, so the page is still removed from
			// the list.
			try
			{
				RemoveCanvasReferences(page as RepeatingCanvas5);
			}
			catch
			{
			}
			base.RemoveObject(page as IPdfObject);
		}

		private void RemoveCanvasReferences(RepeatingCanvas5 canvas)
		{
			if (canvas == null)
			{
				return;
			}
			// The Hashtable is used as a set holding the canvas and every ancestor reached through
			// GetParentCanvas. Any element sourced from an original or an intermediate copy of
			// this page will match.
			Hashtable canvases = new Hashtable();
			canvases[canvas] = canvas;
			RepeatingCanvas5 current = canvas;
			while (current.GetParentCanvas() != null)
			{
				current = current.GetParentCanvas();
				canvases[current] = current;
			}
			ElementCollection elements = this.GetOwnerDocument().GetElements() as ElementCollection;
			RemoveCanvasReferences(elements, canvases);
		}

		private void RemoveCanvasReferences(ElementCollection elements, Hashtable canvases)
		{
			if (elements == null)
			{
				return;
			}
			if (elements.Count == 0)
			{
				return;
			}
			int index = 0;
			while (index < elements.Count)
			{
				RepeatingCanvas4 element = elements.GetElementAt(index) as RepeatingCanvas4;
				if (element == null || element.GetSource() == null || element.GetSource().GetCanvas() == null)
				{
					index++;
					continue;
				}
				// Non-matching elements are kept, and their subtree is searched recursively.
				if (!canvases.Contains(element.GetSource().GetCanvas()))
				{
					index++;
					RemoveCanvasReferences(element.GetElements() as ElementCollection, canvases);
					continue;
				}
				ElementCollection children = element.GetElements() as ElementCollection;
				// The matching element is detached and its children are spliced into its place.
				// The index is not advanced, so the spliced children are checked next. Example:
				// [A, B(x, y), C] with B matching becomes [A, x, y, C], and the walk resumes at x.
				elements.DetachAt(index);
				if (children == null || children.Count <= 0)
				{
					continue;
				}
				int insertIndex = index;
				ElementEnumerator enumerator = children.Enumerate();
				try
				{
					while (enumerator.MoveNext())
					{
						RepeatingCanvas4 child = (RepeatingCanvas4)enumerator.GetCurrent();
						elements.InsertElement(insertIndex++, child);
						// Spliced children are re-parented to the collection's owner so they no
						// longer point at the removed element.
						child.SetContainer(elements.Owner());
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}

		public void AddRange(AnnotationParent[] pages)
		{
			if (pages == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			int num = 0;
			int num2 = pages.Length;
			while (num < num2)
			{
				// Entries are appended through AddObject directly, without Add's duplicate check
				// or cross-document copy.
				AddObject(pages[num] as IPdfObject);
				num++;
			}
		}

		public bool ContainsPage(AnnotationParent page)
		{
			if (page == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			return this.ContainsObject(page as IPdfObject);
		}

		public int IndexOfPage(AnnotationParent page)
		{
			if (page == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}
			return this.IndexOfObject(page as IPdfObject);
		}

		public virtual void RemoveItem(AnnotationParent page)
		{
			if (page == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			}
			// Unlike Remove, this does not reset state or unlink element references.
			base.RemoveObject(page as IPdfObject);
		}

		public virtual void InsertItem(int index, AnnotationParent page)
		{
			base.InsertObject(index, (IPdfObject)(page as RepeatingCanvas5));
		}

		public AnnotationParent AddPage(ElementStyle style)
		{
			// A new page copies the last page's box size and position. With no pages yet it gets
			// an empty size and default alignment.
			if (Count > 0)
			{
				AnnotationParent b = GetPageAt(Count - 1);
				return CreatePage(b.BoxSize(), b.GetPosition(), style);
			}
			return AddPageWithSize(Size.Empty, style);
		}

		public AnnotationParent AddPageWithSize(SizeF size, ElementStyle style)
		{
			if (Count > 0)
			{
				AnnotationParent b = GetPageAt(Count - 1);
				return CreatePage(size, b.GetPosition(), style);
			}
			return CreatePage(size, Alignment.Default, style);
		}

		public AnnotationParent CreatePage(SizeF size, Alignment position, ElementStyle style)
		{
			RepeatingCanvas5 canvas = new RepeatingCanvas5(this.GetOwnerDocument(), GetRootGroup(), size, position, style);
			Add(canvas);
			return canvas;
		}

		public AnnotationParent InsertNewPage(int index, SizeF size, Alignment position, ElementStyle style)
		{
			RepeatingCanvas5 canvas = new RepeatingCanvas5(this.GetOwnerDocument(), GetRootGroup(), size, position, style);
			InsertPage(index, canvas);
			return canvas;
		}

		private void ResetPageState()
		{
			// Only acts when this collection is a RepeatingCanvasPage that is enabled and has an
			// object table. It then marks the owner document modified and disables the flag, so
			// later changes skip this step.
			RepeatingCanvasPage page = this as RepeatingCanvasPage;
			if (page == null)
			{
				return;
			}
			if (!page.IsEnabled)
			{
				return;
			}
			if (page.ObjectTable == null)
			{
				return;
			}
			if (this.GetOwnerDocument() == null)
			{
				return;
			}
			this.GetOwnerDocument().SetModified(true);
			page.IsEnabled = false;
		}

		protected virtual void InitializeRootGroup()
		{
			RootGroup = new RepeatingCanvasEvent(this, this.GetOwnerDocument().GetResourceHolder());
			this.GetOwnerDocument().RegisterObject((IPdfObject)RootGroup);
		}

		public IPageEnumerator GetEnumerator()
		{
			return new PageEnumerator(this);
		}

		private void OnRelayout(object sender, ActionEventArgs e)
		{
			int num = 0;
			// The count is read once, before the loop starts laying out each page with
			// LayoutInternal(true).
			int num2 = Count;
			while (num < num2)
			{
				(GetPageAt(num) as RepeatingCanvas5).LayoutInternal(true);
				num++;
			}
		}
	}
}
