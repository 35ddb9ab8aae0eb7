/*
 * Keeps an ordered list of RepeatingCanvas4 entries that share one CanvasContext, and keeps links
 * between neighbouring entries in step with that list. Each insert path (by name and viewport, by
 * name and style, or by passing an existing element) checks its index, then points the new entry
 * and its neighbours at each other with SetNextCanvas and SetParentCanvas, and only then stores it
 * with InsertAt. DetachAt undoes those links before RemoveAt. Lookups go by position or by first
 * matching name, while VisitAll and CountAll walk the entries in order, and CountAll also recurses
 * into child collections.
 */
using System;
using System.Reflection;
namespace LanriVia
{
	[Serializable]
	[DefaultMember("Item")]
	internal class ElementCollection : EntryListBase, CanvasLayer
	{
		/// <summary>
		/// Set once by the constructor, never null, and handed to every canvas this collection
		/// creates or adopts.
		/// </summary>
		private CanvasContext context;
		/// <summary>
		/// Returns null when the context is not also a CanvasOwner.
		/// </summary>
		public CanvasOwner Owner()
		{
			return context as CanvasOwner;
		}
		public CanvasOwner GetItem(int index)
		{
			if (index < 0 || index >= get_Count())
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			return (CanvasOwner)GetAtIndex(index);
		}
		/// <summary>
		/// Linear scan with case-sensitive string equality that returns the first match, or null
		/// when no entry has this name.
		/// </summary>
		public CanvasOwner GetItem(string name)
		{
			if (name == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			CanvasOwner item = null;
			int count = get_Count();
			for (int i = 0; i < count; i++)
			{
				if (GetItem(i).GetName() == name)
				{
					item = GetItem(i);
					break;
				}
			}
			return item;
		}
		/// <summary>
		/// Both ends return null on an empty list instead of throwing.
		/// </summary>
		protected internal RepeatingCanvas4 FirstEntry()
		{
			if (get_Count() == 0)
			{
				return null;
			}
			return (RepeatingCanvas4)GetItem(0);
		}
		protected internal RepeatingCanvas4 LastEntry()
		{
			if (get_Count() == 0)
			{
				return null;
			}
			return (RepeatingCanvas4)GetItem(get_Count() - 1);
		}
		public ElementCollection(CanvasContext context)
		{
			if (context == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			this.context = context;
		}
		public CanvasOwner AddEntry(string name, IViewport viewport)
		{
			if (name == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			return InsertEntry(get_Count(), name, viewport);
		}
		public CanvasOwner AppendWithStyle(string name, EntryStyle style)
		{
			if (name == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			return InsertWithStyle(get_Count(), name, style);
		}
		public CanvasOwner AppendElement(CanvasOwner element)
		{
			if (element == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			return InsertElement(get_Count(), element);
		}
		/// <summary>
		/// Gives -1 for an element that is not a RepeatingCanvas4, without searching the list.
		/// </summary>
		public int PositionOf(CanvasOwner element)
		{
			if (element == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}
			RepeatingCanvas4 canvas = element as RepeatingCanvas4;
			if (canvas == null)
			{
				return -1;
			}
			return IndexOfObject((IPdfObject)canvas);
		}
		public void RemoveElement(CanvasOwner element)
		{
			if (element == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			// A position of -1 makes DetachAt throw, so removing an element that PositionOf cannot
			// find fails instead of being ignored.
			this.DetachAt(this.PositionOf(element));
		}
		public void DetachAt(int index)
		{
			if (index < 0 || index >= get_Count())
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			RepeatingCanvas4 canvas = GetItem(index) as RepeatingCanvas4;
			// Links are repaired while the entry is still in the list, because both helpers read
			// its neighbours at index - 1 and index + 1. For [A, X, B] with index 1, B gets
			// SetNextCanvas(A) and A gets SetParentCanvas(B).
			RelinkFollowing(index);
			RelinkPreceding(index);
			// The removed entry is cut loose from this collection before it leaves the list.
			canvas.SetCollection(null);
			base.RemoveAt(index);
		}
		public CanvasOwner InsertEntry(int index, string name, IViewport viewport)
		{
			if (name == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			// Index may equal Count, which appends.
			if (index < 0 || index > get_Count())
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			RepeatingCanvas4 canvas = new RepeatingCanvas4(context, name, viewport);
			// SetNextCanvas receives the entry before a canvas and SetParentCanvas the entry after
			// it. Inserting X at 1 into [A, B] gives B.SetNextCanvas(X), X.SetNextCanvas(A),
			// A.SetParentCanvas(X), X.SetParentCanvas(B), and then [A, X, B].
			LinkFollowing(index, canvas);
			canvas.SetNextCanvas(index == 0 ? null : (RepeatingCanvas4)GetItem(index - 1));
			LinkPreceding(index, canvas);
			// get_Count() is still the count before insertion here, so index == Count means X
			// becomes the last entry and has nothing after it.
			canvas.SetParentCanvas(index == get_Count() ? null : (RepeatingCanvas4)GetItem(index));
			base.InsertAt(index, canvas);
			return canvas;
		}
		public CanvasOwner InsertElement(int index, CanvasOwner element)
		{
			if (element == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}
			if (index < 0 || index > get_Count())
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}
			RepeatingCanvas4 canvas = element as RepeatingCanvas4;
			// An element of any other CanvasOwner type is not inserted, and null is returned.
			if (canvas == null)
			{
				return null;
			}
			LinkFollowing(index, canvas);
			canvas.SetNextCanvas(index == 0 ? null : (RepeatingCanvas4)GetItem(index - 1));
			LinkPreceding(index, canvas);
			canvas.SetParentCanvas(index == get_Count() ? null : (RepeatingCanvas4)GetItem(index));
			// An adopted element is moved onto this collection's context, whereas created entries
			// already get it through their constructor.
			canvas.AssignContainer(context);
			base.InsertAt(index, canvas);
			return canvas;
		}
		public CanvasOwner InsertWithStyle(int index, string name, EntryStyle style)
		{
			if (name == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			if (index < 0 || index > get_Count())
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			RepeatingCanvas4 canvas = new RepeatingCanvas4(context, name, style);
			LinkFollowing(index, canvas);
			canvas.SetNextCanvas(index == 0 ? null : (RepeatingCanvas4)GetItem(index - 1));
			LinkPreceding(index, canvas);
			canvas.SetParentCanvas(index == get_Count() ? null : (RepeatingCanvas4)GetItem(index));
			base.InsertAt(index, canvas);
			return canvas;
		}
		public ElementEnumerator Enumerate()
		{
			return new TypedCollectionEnumerator(this);
		}
		internal void VisitAll(PdfContext pdfContext)
		{
			ElementEnumerator enumerator = Enumerate();
			try
			{
				while (enumerator.MoveNext())
				{
					((RepeatingCanvas4)enumerator.CurrentItem()).Accept(pdfContext);
				}
			}
			finally
			{
				// Disposes the enumerator only if it is disposable, the same cleanup a foreach
				// loop performs.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		/// <summary>
		/// Counts the entries at this level plus all nested ones. With two entries where the first
		/// holds three childless children, the result is 2 + 3 = 5.
		/// </summary>
		internal int CountAll()
		{
			int count = get_Count();
			ElementEnumerator enumerator = Enumerate();
			try
			{
				while (enumerator.MoveNext())
				{
					RepeatingCanvas4 canvas = (RepeatingCanvas4)enumerator.CurrentItem();
					if (canvas.GetChildCanvases().get_Count() > 0)
					{
						// Assumes every non-empty child collection is an ElementCollection so that
						// it can recurse.
						ElementCollection children = canvas.GetChildCanvases() as ElementCollection;
						count += children.CountAll();
					}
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
			return count;
		}
		private void RelinkFollowing(int index)
		{
			if (index < 0 || index >= get_Count())
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			// The last entry has no follower whose link would need repairing.
			if (index >= get_Count() - 1)
			{
				return;
			}
			RepeatingCanvas4 following = (RepeatingCanvas4)GetItem(index + 1);
			// A follower of the first entry is left with a null SetNextCanvas.
			RepeatingCanvas4 preceding = index == 0 ? null : (RepeatingCanvas4)GetItem(index - 1);
			following.SetNextCanvas(preceding);
		}
		private void RelinkPreceding(int index)
		{
			if (index < 0 || index >= get_Count())
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			// The first entry has no predecessor whose link would need repairing.
			if (index <= 0)
			{
				return;
			}
			RepeatingCanvas4 preceding = (RepeatingCanvas4)GetItem(index - 1);
			RepeatingCanvas4 following = index == get_Count() - 1 ? null : (RepeatingCanvas4)GetItem(index + 1);
			preceding.SetParentCanvas(following);
		}
		private void LinkFollowing(int index, CanvasOwner element)
		{
			if (element == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			if (index < 0 || index > get_Count())
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			// Appending at index == Count leaves no existing entry at that slot to relink.
			if (index >= get_Count())
			{
				return;
			}
			((RepeatingCanvas4)GetItem(index)).SetNextCanvas((RepeatingCanvas4)element);
		}
		private void LinkPreceding(int index, CanvasOwner element)
		{
			if (index < 0 || index > get_Count())
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			if (element == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			// Inserting at 0 leaves no predecessor to point at the new entry.
			if (index <= 0)
			{
				return;
			}
			((RepeatingCanvas4)GetItem(index - 1)).SetParentCanvas((RepeatingCanvas4)element);
		}
	}
}
