/*
 * Places link items and repeating blocks from the render context onto the current page. Each
 * source rectangle is scaled by scaleX and scaleY, shifted by origin, moved up by offsetY and then
 * tested against clipBounds. A point item is kept only when its top-left corner lies inside the
 * clip area; it then gets a position clamped to zero and a page index. A repeating block is kept
 * when it overlaps the clip area at all, and its clipped area and page index are appended to two
 * parallel lists.
 */
using System;
using System.Drawing;
using LanriVia;
namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{

		/// <summary>
		/// Does nothing unless the context's ᣁ() is non-null and the content is an
		/// AnnotationParent, because the page index is taken from that parent.
		/// </summary>
		private void ArrangeItems(ElementContent content, RenderContext renderContext, System.Drawing.PointF origin, double scaleX, double scaleY, double offsetY, System.Drawing.RectangleF clipBounds)
		{
			if (renderContext.ᣁ() == null)
				return;

			if (!(content is AnnotationParent))
				return;

			AnnotationParent parent = content as AnnotationParent;
			int pageIndex = layoutContext.mm().tv(parent);
			BezierDrawer drawer = content.og();

			for (int index = 0; index < renderContext.ᣁ().bgd().Count; index++) {
				CanvasElement3 item = (CanvasElement3) renderContext.ᣁ().bgd().GetByIndex(index);
				// Items with a non-negative ᜈ() value are skipped, so an item that has already
				// been placed keeps its first position.
				if (item.ᜈ() >= 0)
					continue;

				System.Drawing.RectangleF bounds = item.ᜇ();
				if (!renderContext.ᢷ() && renderContext.ᣍ().ᜁ((double) bounds.X, (double) bounds.Y, (double) bounds.Width, (double) bounds.Height))
					continue;

				drawer.ContentBounds();
				// For example, with bounds.Y = 100, scaleY = 0.75, origin.Y = 20 and offsetY = 50,
				// the result is 100 * 0.75 + 20 - 50 = 45.
				double top = bounds.Y * scaleY + origin.Y - offsetY;
				double left = bounds.X * scaleX + origin.X;
				double clipTop = clipBounds.Y;
				double clipHeight = clipBounds.Height;
				double clipLeft = clipBounds.X;
				double clipWidth = clipBounds.Width;

				// The vertical test rounds to two decimals, so a top of 9.999 against a clipTop of
				// 10.0 counts as 10.00 and the item is kept. The horizontal test below compares
				// the raw values.
				if (Math.Round(top, 2) < Math.Round(clipTop, 2))
					continue;
				if (!(Math.Round(top, 2) < Math.Round(clipTop + clipHeight, 2)))
					continue;
				if (left < clipLeft)
					continue;
				if (!(left < clipLeft + clipWidth))
					continue;

				// Negative coordinates are clamped to zero before they are stored.
				if (left < 0d)
					left = 0d;
				if (top < 0d)
					top = 0d;

				// The position and the page index are stored together, so an item is never left
				// with only one of them set.
				item.ᜅ(new System.Drawing.PointF((float) left, (float) top));
				item.ᜅ(pageIndex);
			}
		}

		/// <summary>
		/// Returns early when skip is true, when ᣁ() is null, when ᢻ() is false, or when the
		/// content is not an AnnotationParent.
		/// </summary>
		private void ArrangeRows(bool skip, ElementContent content, RenderContext renderContext, System.Drawing.PointF origin, double scaleX, double scaleY, double offsetY, System.Drawing.RectangleF clipBounds)
		{
			if (skip)
				return;

			if (renderContext.ᣁ() == null)
				return;

			if (!renderContext.ᢻ())
				return;

			if (!(content is AnnotationParent))
				return;

			AnnotationParent parent = content as AnnotationParent;
			int pageIndex = layoutContext.mm().tv(parent);
			BezierDrawer drawer = content.og();

			for (int index = 0; index < renderContext.ᣁ().bgh().Count; index++) {
				RepeatingBlock block = (RepeatingBlock) renderContext.ᣁ().bgh().GetByIndex(index);
				System.Drawing.RectangleF bounds = block.Bounds();

				if (!renderContext.ᢷ() && renderContext.ᣍ().ᜁ((double) bounds.X, (double) bounds.Y, (double) bounds.Width, (double) bounds.Height))
					continue;

				drawer.ContentBounds();
				double top = bounds.Y * scaleY + origin.Y - offsetY;
				double height = bounds.Height * scaleY;
				double left = bounds.X * scaleX + origin.X;
				double width = bounds.Width * scaleX;
				double clipTop = clipBounds.Y;
				double clipHeight = clipBounds.Height;
				double clipLeft = clipBounds.X;
				double clipWidth = clipBounds.Width;

				// There are three overlap cases: the top edge is inside the clip, the bottom edge
				// is inside it, or the block spans the whole clip. A block that touches the clip
				// only at an edge is rejected.
				bool overlapsVertically = (top >= clipTop && top < clipTop + clipHeight)
					|| (top + height > clipTop && top + height <= clipTop + clipHeight)
					|| (top < clipTop && top + height > clipTop + clipHeight);
				if (!overlapsVertically)
					continue;

				bool overlapsHorizontally = (left >= clipLeft && left < clipLeft + clipWidth)
					|| (left + width > clipLeft && left + width <= clipLeft + clipWidth)
					|| (left < clipLeft && left + width > clipLeft + clipWidth);
				if (!overlapsHorizontally)
					continue;

				double areaTop = top;
				double areaHeight = height;
				// With a clip of Y = 0 and Height = 800, a block at top = 750 with height = 100
				// overflows by 50, so areaHeight becomes 50.
				if (top >= clipTop && top < clipTop + clipHeight) {
					double bottomOverflow = top + height - (clipBounds.Y + clipBounds.Height);
					areaHeight = bottomOverflow > 0d ? height - bottomOverflow : bounds.Height * scaleY;
				} else if (top + height > clipTop && top + height <= clipTop + clipHeight) {
					// If the top is above the clip but the bottom is inside it, the area starts at
					// clipTop. For example, top = -30 and height = 100 with clipTop = 0 give an
					// area of height 70 starting at 0.
					areaTop = clipTop;
					areaHeight = top + height - clipTop;
				} else {
					areaTop = clipTop;
					areaHeight = clipHeight;
				}

				double areaLeft = left;
				double areaWidth = width;
				if (left >= clipLeft && left < clipLeft + clipWidth) {
					double rightOverflow = left + width - (clipLeft + clipWidth);
					areaWidth = rightOverflow > 0d ? width - rightOverflow : width;
				} else if (left + width > clipLeft && left + width <= clipLeft + clipWidth) {
					areaLeft = clipLeft;
					areaWidth = left + width - areaLeft;
				} else {
					areaLeft = clipLeft;
					areaWidth = clipWidth;
				}

				System.Drawing.RectangleF area = new System.Drawing.RectangleF((float) areaLeft, (float) areaTop, (float) areaWidth, (float) areaHeight);
				// Both lists are appended in the same step, so index i in Columns() matches index
				// i in Rows().
				block.Columns().Add((object) area);
				block.Rows().Add((object) pageIndex);
			}

			// Uses the same corner-inside placement as ArrangeItems, applied to items whose
			// Index() is still negative.
			for (int itemIndex = 0; itemIndex < renderContext.ᣁ().bgi().Count; itemIndex++) {
				CanvasItem2 item = (CanvasItem2) renderContext.ᣁ().bgi().GetByIndex(itemIndex);
				if (item.Index() >= 0)
					continue;

				System.Drawing.RectangleF itemBounds = item.Bounds();
				drawer.ContentBounds();
				double itemTop = itemBounds.Y * scaleY + origin.Y - offsetY;
				double itemLeft = itemBounds.X * scaleX + origin.X;
				double clipTop = clipBounds.Y;
				double clipHeight = clipBounds.Height;
				double clipLeft = clipBounds.X;
				double clipWidth = clipBounds.Width;

				if (Math.Round(itemTop, 2) < Math.Round(clipTop, 2))
					continue;
				if (!(Math.Round(itemTop, 2) < Math.Round(clipTop + clipHeight, 2)))
					continue;
				if (itemLeft < clipLeft)
					continue;
				if (!(itemLeft < clipLeft + clipWidth))
					continue;

				if (itemLeft < 0d)
					itemLeft = 0d;
				if (itemTop < 0d)
					itemTop = 0d;

				item.SetPosition(new System.Drawing.PointF((float) itemLeft, (float) itemTop));
				item.SetIndex(pageIndex);
			}
		}
	}
}
