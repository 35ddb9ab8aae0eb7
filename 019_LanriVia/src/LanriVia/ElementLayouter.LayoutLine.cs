using System;
using System.Drawing;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
		/// <summary>
		/// <para>
		/// Creates the rectangles of the found text items inside the view area and
		/// places the found text runs on the page
		/// </para>
		/// </summary>
		/// <param name="isStartTJ">
		/// <para>
		/// When true nothing is done
		/// </para>
		/// </param>
		/// <param name="parent">
		/// <para>
		/// The rendered element
		/// </para>
		/// </param>
		/// <param name="page">
		/// <para>
		/// The render context holding the found items
		/// </para>
		/// </param>
		/// <param name="offset">
		/// <para>
		/// The offset of the element on the page
		/// </para>
		/// </param>
		/// <param name="scaleRatioX">
		/// <para>
		/// The horizontal scale ratio of text
		/// </para>
		/// </param>
		/// <param name="scaleRatioY">
		/// <para>
		/// The vertical scale ratio of text
		/// </para>
		/// </param>
		/// <param name="heightOffset">
		/// <para>
		/// Height offset (vertical distance between the top of the source and the page)
		/// </para>
		/// </param>
		/// <param name="viewRect">
		/// <para>
		/// Searchable area
		/// </para>
		/// </param>
		private void LayoutLine(bool isStartTJ, BitmapData2 parent, RenderContext page, PointF offset, double scaleRatioX, double scaleRatioY, double heightOffset, RectangleF viewRect)
		{
			if (isStartTJ)
				return;
			if (page.GetHeader() == null)
				return;
			if (!page.GetConvertInternalLinks())
				return;
			CanvasContext content = parent as CanvasContext;
			if (content == null)
				return;

			int baseindex = pageState.Pages.IndexOf(content);

			double viewtop = viewRect.Y;
			double viewheight = viewRect.Height;
			double viewleft = viewRect.X;
			double viewwidth = viewRect.Width;

			for (int activeitempos = 0; activeitempos < page.GetHeader().Anchors.Count; activeitempos++)
			{
				CanvasItem activetextsearchresult = (CanvasItem)page.GetHeader().Anchors.GetByIndex(activeitempos);
				RectangleF pdfrt = activetextsearchresult.Bounds();

				// Items inside hidden areas are skipped unless hidden areas are ignored.
				if (!page.GetLiveExcludedElements() && page.GetMargins().HitTest(pdfrt.X, pdfrt.Y, pdfrt.Width, pdfrt.Height))
					continue;

				// Source bounds are scaled, shifted by the element offset, and moved up by
				// heightOffset into page coordinates.
				double itemtop = pdfrt.Y * scaleRatioY + offset.Y - heightOffset;
				double itemheight = pdfrt.Height * scaleRatioY;
				double itemleft = pdfrt.X * scaleRatioX + offset.X;
				double itemwidth = pdfrt.Width * scaleRatioX;

				// Hit when the top lies inside, the bottom lies inside, or the item spans the view
				// entirely.
				bool verticalhit = (itemtop >= viewtop && itemtop < viewtop + viewheight)
					|| (itemtop + itemheight > viewtop && itemtop + itemheight <= viewtop + viewheight)
					|| (itemtop < viewtop && itemtop + itemheight > viewtop + viewheight);
				if (!verticalhit)
					continue;

				bool horizontalhit = (itemleft >= viewleft && itemleft < viewleft + viewwidth)
					|| (itemleft + itemwidth > viewleft && itemleft + itemwidth <= viewleft + viewwidth)
					|| (itemleft < viewleft && itemleft + itemwidth > viewleft + viewwidth);
				if (!horizontalhit)
					continue;

				double recttop;
				double rectheight;
				// Clipping cases follow the hit test: the top inside the view keeps its top and
				// trims any bottom overflow, the bottom inside starts at the view top, otherwise
				// the item spans the whole view.
				if (itemtop >= viewtop && itemtop < viewtop + viewheight)
				{
					recttop = itemtop;
					// Example: itemtop 90, itemheight 20, view 0..100 gives an overflow of 10, so
					// the rectangle is 10 high.
					double bottomoverflow = itemtop + itemheight - (viewRect.Y + viewRect.Height);
					rectheight = bottomoverflow > 0 ? itemheight - bottomoverflow : pdfrt.Height * scaleRatioY;
				}
				else if (itemtop + itemheight > viewtop && itemtop + itemheight <= viewtop + viewheight)
				{
					recttop = viewtop;
					rectheight = itemtop + itemheight - viewtop;
				}
				else
				{
					recttop = viewtop;
					rectheight = viewheight;
				}

				double rectleft = itemleft;
				double rectwidth = itemwidth;
				if (itemleft >= viewleft && itemleft < viewleft + viewwidth)
				{
					double rightoverflow = itemleft + itemwidth - (viewleft + viewwidth);
					rectwidth = rightoverflow > 0 ? itemwidth - rightoverflow : itemwidth;
				}
				else if (itemleft + itemwidth > viewleft && itemleft + itemwidth <= viewleft + viewwidth)
				{
					rectleft = viewleft;
					rectwidth = itemleft + itemwidth - rectleft;
				}
				else
				{
					rectleft = viewleft;
					rectwidth = viewwidth;
				}

				RectangleF linkrect = new RectangleF((float)rectleft, (float)recttop, (float)rectwidth, (float)rectheight);
				activetextsearchresult.Links().Add(linkrect);
				// The page index is stored alongside each rectangle so every link can be matched
				// to its page.
				activetextsearchresult.Children().Add(baseindex);
			}

			for (int runindex = 0; runindex < page.GetHeader().Destinations.Count; runindex++)
			{
				PageTextRun run = (PageTextRun)page.GetHeader().Destinations.GetByIndex(runindex);
				// A run with a non-negative index has already been placed; skipping it lets later
				// calls place only runs not yet claimed.
				if (run.Index() >= 0)
					continue;

				RectangleF runrect = run.Bounds();
				double runtop = runrect.Y * scaleRatioY + offset.Y - heightOffset;
				double runleft = runrect.X * scaleRatioX + offset.X;

				// Vertical bounds are compared after rounding to two decimals, so a run whose top
				// differs from the view top only by floating-point noise is still placed; the
				// horizontal checks below use exact values.
				if (Math.Round(runtop, 2) < Math.Round(viewtop, 2))
					continue;
				if (!(Math.Round(runtop, 2) < Math.Round(viewtop + viewheight, 2)))
					continue;
				if (runleft < viewleft)
					continue;
				if (!(runleft < viewleft + viewwidth))
					continue;

				// Negative page coordinates are clamped to zero before the run is anchored, so an
				// anchor never lies left of or above the page origin.
				if (runleft < 0)
					runleft = 0;
				if (runtop < 0)
					runtop = 0;

				run.Anchor(new PointF((float)runleft, (float)runtop));
				// Marking the run with the page index is what excludes it from placement by later
				// calls.
				run.Index(baseindex);
			}
		}
	}
}
