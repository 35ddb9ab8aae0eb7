/*
 * Keeps four multicast handler lists, for page start, page end, text and progress, and raises each
 * one. It also defines small holder types for a labelled, levelled rectangle, an ordering of those
 * rectangles, and trimmed text in an area. Handlers are added and removed with a compare-and-swap
 * retry loop, so a registration made at the same time as another is not lost. Raising page start,
 * page end or text raises the owner's EventDepth while the handlers run; raising progress does
 * not.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Threading;

namespace LanriVia
{
	internal class PageEventHub
	{
		/// <summary>
		/// Null until the first handler is added. Each add or remove stores a new delegate instance
		/// instead of changing the current one.
		/// </summary>
		private HyperlinkFilter pageStartHandlers;

		private ImageBorderOperation pageEndHandlers;

		private ImageClipOperation textHandlers;

		private ElementFilter progressHandlers;

		/// <summary>
		/// Delegate.Combine builds a new list. CompareExchange stores it only if the field still
		/// holds the list it was built from; otherwise the loop rebuilds from the value just read.
		/// A null A_0 leaves the list as it is.
		/// </summary>
		public void AddPageStartHandler(HyperlinkFilter A_0)
		{
			HyperlinkFilter current = this.pageStartHandlers;
			HyperlinkFilter previous;
			do
			{
				previous = current;
				HyperlinkFilter combined = (HyperlinkFilter)Delegate.Combine(previous, A_0);
				current = Interlocked.CompareExchange(ref this.pageStartHandlers, combined, previous);
			}
			while ((object)current != (object)previous);
		}

		/// <summary>
		/// Uses the same retry loop as the add methods. Delegate.Remove drops the last occurrence
		/// of A_0, and removing the only handler sets the field back to null.
		/// </summary>
		public void RemovePageStartHandler(HyperlinkFilter A_0)
		{
			HyperlinkFilter current = this.pageStartHandlers;
			HyperlinkFilter previous;
			do
			{
				previous = current;
				HyperlinkFilter remaining = (HyperlinkFilter)Delegate.Remove(previous, A_0);
				current = Interlocked.CompareExchange(ref this.pageStartHandlers, remaining, previous);
			}
			while ((object)current != (object)previous);
		}

		public void AddPageEndHandler(ImageBorderOperation A_0)
		{
			ImageBorderOperation current = this.pageEndHandlers;
			ImageBorderOperation previous;
			do
			{
				previous = current;
				ImageBorderOperation combined = (ImageBorderOperation)Delegate.Combine(previous, A_0);
				current = Interlocked.CompareExchange(ref this.pageEndHandlers, combined, previous);
			}
			while ((object)current != (object)previous);
		}

		public void RemovePageEndHandler(ImageBorderOperation A_0)
		{
			ImageBorderOperation current = this.pageEndHandlers;
			ImageBorderOperation previous;
			do
			{
				previous = current;
				ImageBorderOperation remaining = (ImageBorderOperation)Delegate.Remove(previous, A_0);
				current = Interlocked.CompareExchange(ref this.pageEndHandlers, remaining, previous);
			}
			while ((object)current != (object)previous);
		}

		public void AddTextHandler(ImageClipOperation A_0)
		{
			ImageClipOperation current = this.textHandlers;
			ImageClipOperation previous;
			do
			{
				previous = current;
				ImageClipOperation combined = (ImageClipOperation)Delegate.Combine(previous, A_0);
				current = Interlocked.CompareExchange(ref this.textHandlers, combined, previous);
			}
			while ((object)current != (object)previous);
		}

		public void RemoveTextHandler(ImageClipOperation A_0)
		{
			ImageClipOperation current = this.textHandlers;
			ImageClipOperation previous;
			do
			{
				previous = current;
				ImageClipOperation remaining = (ImageClipOperation)Delegate.Remove(previous, A_0);
				current = Interlocked.CompareExchange(ref this.textHandlers, remaining, previous);
			}
			while ((object)current != (object)previous);
		}

		public void AddProgressHandler(ElementFilter A_0)
		{
			ElementFilter current = this.progressHandlers;
			ElementFilter previous;
			do
			{
				previous = current;
				ElementFilter combined = (ElementFilter)Delegate.Combine(previous, A_0);
				current = Interlocked.CompareExchange(ref this.progressHandlers, combined, previous);
			}
			while ((object)current != (object)previous);
		}

		public void RemoveProgressHandler(ElementFilter A_0)
		{
			ElementFilter current = this.progressHandlers;
			ElementFilter previous;
			do
			{
				previous = current;
				ElementFilter remaining = (ElementFilter)Delegate.Remove(previous, A_0);
				current = Interlocked.CompareExchange(ref this.progressHandlers, remaining, previous);
			}
			while ((object)current != (object)previous);
		}

		/// <summary>
		/// Does nothing while no handler is registered. The owner's EventDepth is one higher during
		/// the handler calls, and the finally block restores it even if a handler throws.
		/// </summary>
		public void RaisePageStart(SlotState A_0)
		{
			if (this.pageStartHandlers != null)
			{
				try
				{
					A_0.Owner().EventDepth++;
					this.pageStartHandlers(A_0);
				}
				finally
				{
					A_0.Owner().EventDepth--;
				}
			}
		}

		public void RaisePageEnd(CanvasBand A_0)
		{
			if (this.pageEndHandlers != null)
			{
				try
				{
					A_0.Owner().EventDepth++;
					this.pageEndHandlers(A_0);
				}
				finally
				{
					A_0.Owner().EventDepth--;
				}
			}
		}

		public void RaiseText(CanvasSlot A_0)
		{
			if (this.textHandlers != null)
			{
				try
				{
					A_0.Owner().EventDepth++;
					this.textHandlers(A_0);
				}
				finally
				{
					A_0.Owner().EventDepth--;
				}
			}
		}

		/// <summary>
		/// Unlike the other three raise methods, this one leaves EventDepth untouched.
		/// </summary>
		public void RaiseProgress(ValueHolder A_0)
		{
			if (this.progressHandlers != null)
			{
				this.progressHandlers(A_0);
			}
		}
	}

	/// <summary>
	/// Index stays -1 and Origin stays PointF.Empty until they are set.
	/// </summary>
	internal class ContentBox
	{
		private uint level;

		private RectangleF bounds;

		private string label;

		private int index = -1;

		private PointF origin = PointF.Empty;

		public uint Level()
		{
			return this.level;
		}

		public string Label()
		{
			return this.label;
		}

		public RectangleF Bounds()
		{
			return this.bounds;
		}

		public int Index()
		{
			return this.index;
		}

		public void SetIndex(int A_0)
		{
			this.index = A_0;
		}

		public PointF Origin()
		{
			return this.origin;
		}

		public void SetOrigin(PointF A_0)
		{
			this.origin = A_0;
		}

		public ContentBox(uint A_0, RectangleF A_1, string A_2)
		{
			// Levels above 6 are stored as 6, so 9 becomes 6; levels 0 to 6 are kept as given.
			this.level = ((A_0 <= 6) ? A_0 : 6u);
			this.bounds = A_1;
			this.label = A_2;
		}
	}

	/// <summary>
	/// Orders boxes by top edge, then by left edge, then taller first and wider first. Example: two
	/// boxes at Y 10 and X 5 with heights 20 and 30 put the height-30 box first.
	/// </summary>
	internal class ContentBoxComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			// Both arguments must be ContentBox; anything else, null included, throws.
			if (!(x is ContentBox) || !(y is ContentBox))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			ContentBox first = (ContentBox)x;
			ContentBox second = (ContentBox)y;
			RectangleF firstBounds = first.Bounds();
			RectangleF secondBounds = second.Bounds();
			if (firstBounds.Y != secondBounds.Y)
			{
				return Math.Sign(firstBounds.Y - secondBounds.Y);
			}
			if (firstBounds.X != secondBounds.X)
			{
				return Math.Sign(firstBounds.X - secondBounds.X);
			}
			if (firstBounds.Height != secondBounds.Height)
			{
				return Math.Sign(-firstBounds.Height + secondBounds.Height);
			}
			if (firstBounds.Width != secondBounds.Width)
			{
				return Math.Sign(-firstBounds.Width + secondBounds.Width);
			}
			// Boxes with identical bounds give 0 only when they are the same object, and -1
			// otherwise.
			return first == second ? 0 : -1;
		}
	}

	internal class TextBlock2
	{
		private RectangleF area;

		private string text;

		public string Text()
		{
			return this.text;
		}

		public RectangleF Area()
		{
			return this.area;
		}

		public TextBlock2(RectangleF A_0, string A_1)
		{
			this.area = A_0;
			// The text is stored trimmed, and a null text stays null.
			this.text = ((A_1 != null) ? A_1.Trim() : A_1);
		}
	}
}
