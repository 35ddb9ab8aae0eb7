/*
 * Places clickable link areas and bookmark outline entries for one rendered page element.
 * RenderElements lays out any queued entries and records, then empties both lists. RenderShape
 * maps each navigation link into page coordinates, drops links outside the clip rectangle, trims
 * the rest to it, and attaches them to the element. RenderBlock makes a destination for each
 * bookmark whose top-left point lies inside the clip. When nesting is on, the caller's parents
 * stack carries entries between calls, and each bookmark is placed under the latest entry for an
 * earlier page.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{
		/// <summary>
		/// Entries are laid out before records, and both lists are cleared so the next call does
		/// not lay them out again.
		/// </summary>
		private void RenderElements(BezierDrawer drawer, RenderContext renderContext, ArrayList entries, ArrayList records)
		{
			foreach (ChildEntry entry in entries)
				(drawer as RepeatingCanvasRenderer).LayoutElementAt(entry.Location, entry.Size, (ElementCloneResult)entry.Style, renderContext, entry.Bounds);
			entries.Clear();

			foreach (ChildRecord record in records)
				(drawer as RepeatingCanvasRenderer).LayoutElementAt(record.Location, record.Size, (ElementCloneResult)record.Style, renderContext, record.Bounds);
			records.Clear();
		}

		private void RenderShape(bool skip, ElementContent element, RenderContext renderContext, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clip)
		{
			// Nothing is placed when skip is set, when navigation or its links are missing, or
			// when links are disabled.
			if (skip || renderContext.Navigation() == null || renderContext.Navigation().Links() == null || !renderContext.LinksEnabled())
				return;
			if (!(element is AnnotationParent) && !(element is PageCanvasElement))
				return;

			BezierDrawer renderer = element.Renderer();
			LabelBox[] links = renderContext.Navigation().Links();
			for (int i = 0; i < links.Length; i++)
			{
				LabelBox link = links[i];
				RectangleF bounds = link.Bounds();
				// A link whose bounds the hidden areas cover is dropped, unless hidden areas are
				// ignored.
				if (!renderContext.IgnoreHiddenAreas() && renderContext.HiddenAreas().Covers(bounds.X, bounds.Y, bounds.Width, bounds.Height))
					continue;

				renderer.ContentBounds();
				// Scales the link, shifts it by origin and moves it up by offsetY. For example,
				// Y=100, scaleY=0.5, origin.Y=20 and offsetY=30 give a top of 40.
				double top = bounds.Y * scaleY + origin.Y - offsetY;
				double height = bounds.Height * scaleY;
				double left = bounds.X * scaleX + origin.X;
				double width = bounds.Width * scaleX;
				double clipTop = clip.Y;
				double clipHeight = clip.Height;
				double clipLeft = clip.X;
				double clipWidth = clip.Width;

				bool topInside = top >= clipTop && top <= clipTop + clipHeight;
				bool bottomInside = top + height >= clipTop && top + height <= clipTop + clipHeight;
				// A link is kept if its top or bottom edge lies within the clip, or if it spans
				// the whole clip. Any other link lies fully above or below the clip.
				if (!topInside && !bottomInside && !(top < clipTop && top + height > clipTop + clipHeight))
					continue;

				bool leftInside = left >= clipLeft && left <= clipLeft + clipWidth;
				bool rightInside = left + width >= clipLeft && left + width <= clipLeft + clipWidth;
				if (!leftInside && !rightInside && !(left < clipLeft && left + width > clipLeft + clipWidth))
					continue;

				string text = link.Text();

				double areaTop;
				double areaHeight;
				// Trims the link to the clip. With clipTop 0 and clipHeight 100, a link at top 80
				// with height 50 overflows by 30 and keeps a height of 20. A link at top -20 with
				// height 50 starts at 0 with a height of 30.
				if (topInside)
				{
					areaTop = top;
					double overflow = top + height - (clip.Y + clip.Height);
					areaHeight = overflow > 0d ? height - overflow : height;
				}
				else if (bottomInside)
				{
					areaTop = clipTop;
					areaHeight = top + height - clipTop;
				}
				else
				{
					areaTop = clipTop;
					areaHeight = clipHeight;
				}

				double areaLeft;
				double areaWidth;
				// Horizontal trimming works the same way as the vertical cases above.
				if (leftInside)
				{
					areaLeft = left;
					double overflow = left + width - (clipLeft + clipWidth);
					areaWidth = overflow > 0d ? width - overflow : width;
				}
				else if (rightInside)
				{
					areaLeft = clipLeft;
					areaWidth = left + width - areaLeft;
				}
				else
				{
					areaLeft = clipLeft;
					areaWidth = clipWidth;
				}

				RectangleF area = new RectangleF((float)areaLeft, (float)areaTop, (float)areaWidth, (float)areaHeight);
				// An annotation parent gets a real link area through layoutContext, and a page
				// canvas gets a PositionedLine child that carries the text.
				if (element is AnnotationParent)
				{
					layoutContext.AddLink(element as AnnotationParent, area, text);
				}
				else
				{
					PageCanvasElement canvas = element as PageCanvasElement;
					if (canvas != null)
						canvas.Children().Add(new PositionedLine(area, text));
				}
			}
		}

		private void RenderBlock(ElementContent element, RenderContext renderContext, PointF origin, double scaleX, double scaleY, double offsetY, Stack parents, RectangleF clip)
		{
			bool nested = renderContext.Settings().NestedBookmarks;
			if (renderContext.Navigation() == null || renderContext.Navigation().Bookmarks() == null)
				return;
			if (!(element is AnnotationParent))
				return;

			BezierDrawer renderer = element.Renderer();
			for (int i = 0; i < renderContext.Navigation().Bookmarks().Count; i++)
			{
				PageRegion2 region = (PageRegion2)renderContext.Navigation().Bookmarks().GetByIndex(i);
				uint pageNumber = region.PageNumber();
				RectangleF bounds = region.Bounds();
				if (!renderContext.IgnoreHiddenAreas() && renderContext.HiddenAreas().Covers(bounds.X, bounds.Y, bounds.Width, bounds.Height))
					continue;

				renderer.ContentBounds();
				double top = bounds.Y * scaleY + origin.Y - offsetY;
				double left = bounds.X * scaleX + origin.X;
				double clipTop = clip.Y;
				double clipHeight = clip.Height;
				double clipLeft = clip.X;
				double clipWidth = clip.Width;

				// Tops are compared at two decimals, so a top that differs from clipTop only by
				// rounding still counts. The clip's bottom edge itself is excluded, and left is
				// compared without rounding.
				if (Math.Round(top, 2) < Math.Round(clipTop, 2) || !(Math.Round(top, 2) < Math.Round(clipTop + clipHeight, 2)))
					continue;
				if (left < clipLeft || !(left < clipLeft + clipWidth))
					continue;

				// Clamping to zero only matters when the clip itself starts below zero.
				if (left < 0d)
					left = 0d;
				if (top < 0d)
					top = 0d;

				IViewport destination = layoutContext.CreateDestination(element as AnnotationParent, new PointF((float)left, (float)top));
				CanvasOwner parent = null;
				if (nested)
				{
					// Pops every entry whose page number is not lower than this bookmark's. For
					// example, with entries for pages 1 and 3, a bookmark on page 3 pops 3 and
					// nests under 1, and an empty stack leaves it at the top level.
					while (parents.Count > 0)
					{
						PageEntry entry = (PageEntry)parents.Peek();
						if (pageNumber > entry.Number)
						{
							parent = entry.Page;
							break;
						}
						parents.Pop();
					}
				}

				CanvasOwner bookmark;
				if (parent == null)
					bookmark = layoutContext.CreateBookmark(region.Title(), destination);
				else
					bookmark = parent.ChildBookmarks().Add(region.Title(), destination);

				// The new bookmark is pushed so that bookmarks on later pages can nest under it.
				if (nested)
					parents.Push(new PageEntry(bookmark, pageNumber));
			}
		}
	}
}
