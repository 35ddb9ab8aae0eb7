/*
 * For each entry in a collection reached through the render context, maps its stored bounds into
 * page coordinates and tests the result against a clip rectangle. For each entry that overlaps, it
 * records the node's integer key together with a rectangle. ArrangeItems records the part of the
 * item inside the clip, while ArrangeItemsCompact records the whole scaled rectangle. RenderPages
 * walks a third collection of fragments, resolves each fragment's element and children from
 * integer keys, and hands each child to Measurer.mf along with its matching overlay rectangle.
 */
using System;

using System.Drawing;

namespace LanriVia
{
    internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
    {
        /// <summary>
        /// Bounds are mapped as x' = x*scaleX + origin.X and y' = y*scaleY + origin.Y - offsetY, so
        /// only the vertical axis takes an offset. Each surviving entry gets one key and one
        /// clipped rectangle appended per call.
        /// </summary>
        private void ArrangeItems(ElementNode node, IRenderContext context, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clip)
        {
            int index;
            int key;
            FieldEntry entry;
            RectangleF bounds;
            double top, height, left, width, clipTop, clipHeight, clipLeft, clipWidth;
            double areaTop, areaHeight, areaLeft, areaWidth;
            double overflowBottom, overflowRight;
            bool verticalOverlap, horizontalOverlap, spansHorizontally;
            RectangleF area;
            IElementKey elementKey;

            if (context.ᣁ() == null || context.ᣁ().bge() == null)
                return;
            // A node that does not implement IElementKey keeps key -1, and that -1 is still
            // recorded for every overlapping entry.
            key = -1;
            if (node is IElementKey)
            {
                elementKey = node as IElementKey;
                key = Measurer.mm().tv(elementKey);
            }
            node.og();
            for (index = 0; index < context.ᣁ().bge().Count; index++)
            {
                entry = (FieldEntry)context.ᣁ().bge().GetByIndex(index);
                bounds = entry.ᜍ();
                // When the context's first flag is false, the context test runs on the raw,
                // unscaled bounds before any mapping, and an entry it matches is skipped entirely.
                if (!context.ᢹ() && context.ᣍ().ᜁ((double)bounds.X, (double)bounds.Y, (double)bounds.Width, (double)bounds.Height))
                    continue;
                // Example: bounds Y=10, Height=20, scaleY=2, origin.Y=5, offsetY=15 gives top=10
                // and height=40.
                top = bounds.Y * scaleY + origin.Y - offsetY;
                height = bounds.Height * scaleY;
                left = bounds.X * scaleX + origin.X;
                width = bounds.Width * scaleX;
                clipTop = clip.Y;
                clipHeight = clip.Height;
                clipLeft = clip.X;
                clipWidth = clip.Width;
                // The three cases are: the top is inside the clip, the bottom is inside, or the
                // item runs past both clip edges. The tests are half-open, so an item whose top
                // equals the clip's bottom edge does not overlap.
                verticalOverlap = (top >= clipTop && top < clipTop + clipHeight)
                    || (top + height > clipTop && top + height <= clipTop + clipHeight)
                    || (top < clipTop && top + height > clipTop + clipHeight);
                horizontalOverlap = (left >= clipLeft && left < clipLeft + clipWidth)
                    || (left + width > clipLeft && left + width <= clipLeft + clipWidth);
                spansHorizontally = left < clipLeft && left + width > clipLeft + clipWidth;
                // An item that spans the clip horizontally passes only if it also overlaps vertically.
                if (!(verticalOverlap && (horizontalOverlap || spansHorizontally)))
                    continue;

                // Example: with clip Y=0, H=100 and item top=80, height=40, overflowBottom is 20,
                // so areaHeight is 20.
                if (top >= clipTop && top < clipTop + clipHeight)
                {
                    areaTop = top;
                    overflowBottom = top + height - (clip.Y + clip.Height);
                    areaHeight = overflowBottom > 0d ? height - overflowBottom : height;
                }
                else if (top + height > clipTop && top + height <= clipTop + clipHeight)
                {
                    // Here the top lies above the clip and the bottom lies inside it. Example:
                    // top=-10, height=40 gives areaTop=0 and areaHeight=30.
                    areaTop = clipTop;
                    areaHeight = top + height - clipTop;
                }
                else
                {
                    // Reached only when the item covers the clip vertically on both sides, so the
                    // area takes the full clip height.
                    areaTop = clipTop;
                    areaHeight = clipHeight;
                }

                // Applies the same clamping to the horizontal axis. Example: clip X=0, W=50 and
                // left=30, width=40 gives overflowRight=20 and areaWidth=20.
                if (left >= clipLeft && left < clipLeft + clipWidth)
                {
                    areaLeft = left;
                    overflowRight = left + width - (clipLeft + clipWidth);
                    areaWidth = overflowRight > 0d ? width - overflowRight : width;
                }
                else if (left + width > clipLeft && left + width <= clipLeft + clipWidth)
                {
                    areaLeft = clipLeft;
                    areaWidth = left + width - areaLeft;
                }
                else
                {
                    areaLeft = clipLeft;
                    areaWidth = clipWidth;
                }

                area = new RectangleF((float)areaLeft, (float)areaTop, (float)areaWidth, (float)areaHeight);
                // Zero-sized results, such as those from a zero-height or zero-width bound, are
                // not recorded.
                if (area.Height > 0f && area.Width > 0f)
                {
                    // Both lists are appended in the same step, which keeps each key at the same
                    // position as its rectangle.
                    entry.ᜎ().Add(key);
                    entry.ᜏ().Add(area);
                }
            }
        }

        /// <summary>
        /// Uses the same mapping and overlap test as ArrangeItems, but reads a different
        /// collection. The skip test applies without the context flag and receives float arguments.
        /// The recorded rectangle is the full scaled bounds, so it can extend beyond the clip.
        /// </summary>
        private void ArrangeItemsCompact(ElementNode node, IRenderContext context, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clip)
        {
            int index;
            int key;
            FieldEntry entry;
            RectangleF bounds;
            double top, height, left, width, clipTop, clipHeight, clipLeft, clipWidth;
            bool verticalOverlap, horizontalOverlap, spansHorizontally;
            RectangleF area;
            IElementKey elementKey;

            if (context.ᣁ() == null || context.ᣁ().bgf() == null)
                return;
            key = -1;
            if (node is IElementKey)
            {
                elementKey = node as IElementKey;
                key = Measurer.mm().tv(elementKey);
            }
            node.og();
            for (index = 0; index < context.ᣁ().bgf().Count; index++)
            {
                entry = (FieldEntry)context.ᣁ().bgf().GetByIndex(index);
                bounds = entry.ᜍ();
                if (context.ᣍ().ᜂ(bounds.X, bounds.Y, bounds.Width, bounds.Height))
                    continue;
                top = bounds.Y * scaleY + origin.Y - offsetY;
                height = bounds.Height * scaleY;
                left = bounds.X * scaleX + origin.X;
                width = bounds.Width * scaleX;
                clipTop = clip.Y;
                clipHeight = clip.Height;
                clipLeft = clip.X;
                clipWidth = clip.Width;
                verticalOverlap = (top >= clipTop && top < clipTop + clipHeight)
                    || (top + height > clipTop && top + height <= clipTop + clipHeight)
                    || (top < clipTop && top + height > clipTop + clipHeight);
                horizontalOverlap = (left >= clipLeft && left < clipLeft + clipWidth)
                    || (left + width > clipLeft && left + width <= clipLeft + clipWidth);
                spansHorizontally = left < clipLeft && left + width > clipLeft + clipWidth;
                if (!(verticalOverlap && (horizontalOverlap || spansHorizontally)))
                    continue;
                // The rectangle is not trimmed, so a partly visible item keeps its offscreen
                // portion.
                area = new RectangleF((float)left, (float)top, (float)width, (float)height);
                if (area.Height > 0f && area.Width > 0f)
                {
                    entry.ᜎ().Add(key);
                    entry.ᜏ().Add(area);
                }
            }
        }

        /// <summary>
        /// Does nothing unless the context exposes the collection and its flag is true. Fragments
        /// with no children or a negative element key are skipped.
        /// </summary>
        private void RenderPages(IRenderContext context)
        {
            int index;
            Fragment fragment;
            PageTarget target;
            int childIndex;
            RectangleF overlay;
            IElementKey child;
            PointF location;
            IElementKey element;

            if (context.ᣁ() == null || !context.ᢻ())
                return;
            for (index = 0; index < context.ᣁ().bgh().Count; index++)
            {
                fragment = (Fragment)context.ᣁ().bgh().GetByIndex(index);
                // A failure while resolving the fragment's element or target abandons that
                // fragment only, and the loop continues with the next one.
                try
                {
                    // A negative key marks a fragment with no element to resolve, so it is skipped
                    // before any lookup.
                    if (fragment.Children().Count <= 0 || fragment.Element().ᜄ() < 0)
                        continue;
                    location = fragment.Element().ᜅ();
                    element = Measurer.mm().tk(fragment.Element().ᜄ());
                    target = Measurer.mf(element, location);
                    for (childIndex = 0; childIndex < fragment.Children().Count; childIndex++)
                    {
                        // Overlays and Children are read with the same index, so the overlays list
                        // must hold at least as many items as the children list.
                        overlay = (RectangleF)fragment.Overlays()[childIndex];
                        child = Measurer.mm().tk((int)fragment.Children()[childIndex]);
                        // A failure for one child is swallowed, and the remaining children of the
                        // same fragment are still processed.
                        try
                        {
                            Measurer.mf(child, target, overlay);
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
