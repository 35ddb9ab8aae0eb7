/*
 * Converts header elements into per-page fragment rectangles, then turns anchor entries into links
 * between pages. Both layout methods map each element's bounds into page space, test the result
 * against a clip, and append the page index and the rectangle to the element's paired Children and
 * Fragments lists. The wrapped variant trims each rectangle to the clip, while the simple variant
 * keeps it whole.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
		private void LayoutWrappedRuns(BitmapData2 content, RenderContext context, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clip)
		{
			if (context.GetHeader() == null || context.GetHeader().Forms == null)
			{
				return;
			}
			// If the content is not a CanvasContext, the index stays -1 and that -1 is still
			// recorded with each fragment.
			int pageIndex = -1;
			CanvasContext page = (object)content as CanvasContext;
			if (page != null)
			{
				pageIndex = pageState.Pages.IndexOf(page);
			}
			content.GetPainter();
			for (int i = 0; i < context.GetHeader().Forms.Count; i++)
			{
				LayoutElement element = (LayoutElement)context.GetHeader().Forms.GetByIndex(i);
				RectangleF bounds = element.Bounds;
				// Elements hit by the margins are skipped unless live excluded elements is set.
				if (!context.GetLiveExcludedElements() && context.GetMargins().HitTest((double)bounds.X, (double)bounds.Y, (double)bounds.Width, (double)bounds.Height))
				{
					continue;
				}
				// With scaleY 2, origin.Y 10 and offsetY 40, a bound at Y 30 lands at 30*2+10-40 =
				// 30.
				double top = bounds.Y * scaleY + origin.Y - offsetY;
				double height = bounds.Height * scaleY;
				double left = bounds.X * scaleX + origin.X;
				double width = bounds.Width * scaleX;
				double clipTop = clip.Y;
				double clipHeight = clip.Height;
				double clipLeft = clip.X;
				double clipWidth = clip.Width;
				// There are three cases: the top is inside the clip, the bottom is inside it, or
				// the element covers the clip's full height.
				bool verticalOverlap = (top >= clipTop && top < clipTop + clipHeight) || (top + height > clipTop && top + height <= clipTop + clipHeight) || (top < clipTop && top + height > clipTop + clipHeight);
				bool horizontalOverlap = (left >= clipLeft && left < clipLeft + clipWidth) || (left + width > clipLeft && left + width <= clipLeft + clipWidth);
				// An element wider than the clip on both sides fails both in-range tests, so it is
				// checked here instead.
				bool spansHorizontally = left < clipLeft && left + width > clipLeft + clipWidth;
				if (!(verticalOverlap && (horizontalOverlap || spansHorizontally)))
				{
					continue;
				}
				double fragmentTop;
				double fragmentHeight;
				// With a clip from 100 to 300, a top of 250 and a height of 100 overflows by 50
				// and keeps a height of 50. A top of 50 and a height of 100 starts at 100 with a
				// height of 50. A top of 50 and a height of 400 takes the clip's full height.
				if (top >= clipTop && top < clipTop + clipHeight)
				{
					double verticalOverflow = top + height - (clip.Y + clip.Height);
					fragmentTop = top;
					fragmentHeight = (verticalOverflow > 0.0) ? (height - verticalOverflow) : (bounds.Height * scaleY);
				}
				else if (top + height > clipTop && top + height <= clipTop + clipHeight)
				{
					fragmentTop = clipTop;
					fragmentHeight = top + height - clipTop;
				}
				else
				{
					fragmentTop = clipTop;
					fragmentHeight = clipHeight;
				}
				double fragmentLeft;
				double fragmentWidth;
				// The same trimming is done horizontally, so the fragment stays within the clip's
				// left and right edges.
				if (left >= clipLeft && left < clipLeft + clipWidth)
				{
					double horizontalOverflow = left + width - (clipLeft + clipWidth);
					fragmentLeft = left;
					fragmentWidth = (horizontalOverflow > 0.0) ? (width - horizontalOverflow) : width;
				}
				else if (left + width > clipLeft && left + width <= clipLeft + clipWidth)
				{
					fragmentLeft = clipLeft;
					fragmentWidth = left + width - clipLeft;
				}
				else
				{
					fragmentLeft = clipLeft;
					fragmentWidth = clipWidth;
				}
				RectangleF fragment = new RectangleF((float)fragmentLeft, (float)fragmentTop, (float)fragmentWidth, (float)fragmentHeight);
				// Children and Fragments grow in step, so entry n of each belongs to the same
				// fragment; an empty rectangle is added to neither.
				if (fragment.Height > 0f && fragment.Width > 0f)
				{
					element.Children.Add(pageIndex);
					element.Fragments.Add(fragment);
				}
			}
		}

		private void LayoutSimpleRuns(BitmapData2 content, RenderContext context, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clip)
		{
			if (context.GetHeader() == null || context.GetHeader().Annotations == null)
			{
				return;
			}
			int pageIndex = -1;
			CanvasContext page = (object)content as CanvasContext;
			if (page != null)
			{
				pageIndex = pageState.Pages.IndexOf(page);
			}
			content.GetPainter();
			for (int i = 0; i < context.GetHeader().Annotations.Count; i++)
			{
				LayoutElement element = (LayoutElement)context.GetHeader().Annotations.GetByIndex(i);
				RectangleF bounds = element.Bounds;
				// Margin hits are always skipped here, with no live-exclusion override.
				if (context.GetMargins().HitTest(bounds.X, bounds.Y, bounds.Width, bounds.Height))
				{
					continue;
				}
				double top = bounds.Y * scaleY + origin.Y - offsetY;
				double height = bounds.Height * scaleY;
				double left = bounds.X * scaleX + origin.X;
				double width = bounds.Width * scaleX;
				double clipTop = clip.Y;
				double clipHeight = clip.Height;
				double clipLeft = clip.X;
				double clipWidth = clip.Width;
				bool verticalOverlap = (top >= clipTop && top < clipTop + clipHeight) || (top + height > clipTop && top + height <= clipTop + clipHeight) || (top < clipTop && top + height > clipTop + clipHeight);
				bool horizontalOverlap = (left >= clipLeft && left < clipLeft + clipWidth) || (left + width > clipLeft && left + width <= clipLeft + clipWidth);
				bool spansHorizontally = left < clipLeft && left + width > clipLeft + clipWidth;
				if (!(verticalOverlap && (horizontalOverlap || spansHorizontally)))
				{
					continue;
				}
				// The rectangle is stored untrimmed and may extend past the clip.
				RectangleF fragment = new RectangleF((float)left, (float)top, (float)width, (float)height);
				if (fragment.Height > 0f && fragment.Width > 0f)
				{
					element.Children.Add(pageIndex);
					element.Fragments.Add(fragment);
				}
			}
		}

		private void BuildFragmentList(RenderContext context)
		{
			// Nothing happens unless internal link conversion is turned on.
			if (context.GetHeader() == null || !context.GetConvertInternalLinks())
			{
				return;
			}
			for (int i = 0; i < context.GetHeader().Anchors.Count; i++)
			{
				CanvasItem item = (CanvasItem)context.GetHeader().Anchors.GetByIndex(i);
				try
				{
					// Items with no source entries or a negative target page index are skipped.
					if (item.Children().Count <= 0 || item.Text().Index() < 0)
					{
						continue;
					}
					PointF location = item.Text().Anchor();
					CanvasContext targetPage = pageState.Pages[item.Text().Index()];
					// One destination is made per item and shared by all of its links.
					NativeDestination destination = pageState.CreateBoxAt(targetPage, location);
					for (int j = 0; j < item.Children().Count; j++)
					{
						RectangleF linkRectangle = (RectangleF)item.Links()[j];
						// Children()[j] holds the page index for Links()[j], so both lists are
						// read in step.
						CanvasContext sourcePage = pageState.Pages[(int)item.Children()[j]];
						try
						{
							// A failing link is swallowed so the item's remaining links are still
							// created; the outer catch does the same for each item.
							pageState.CreateDestinationLink(sourcePage, destination, linkRectangle);
						}
						catch
						{
						}
					}
				}
				catch
				{
				}
			}
		}
	}
}
