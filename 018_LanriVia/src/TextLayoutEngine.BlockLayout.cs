/*
 * Maps navigation items from source coordinates onto an output page and records the ones that fall
 * inside the clip rectangle. Each method scales an item's bounds by scaleX and scaleY, shifts them
 * by origin, and subtracts offsetY vertically before testing the result against clip. LayoutBlock
 * trims captions that overlap the clip and hands them to a page or an image. LayoutLines adds
 * labels with page destinations, optionally nesting them through a stack supplied by the caller.
 * LayoutFragment stamps each box that has no page yet with this page's index and its location. All
 * three skip items excluded by the context's clip region unless the context ignores clipping.
 */
using System;
using System.Drawing;
using System.Collections;

namespace LanriVia
{
    internal partial class TextLayoutEngine : LayoutBase, IImageLayout
    {
        /// <summary>
        /// Registers the captions that are visible inside the clip rectangle
        /// </summary>
        private void LayoutBlock(bool skip, DocumentSettings target, DrawContext context, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clip)
        {
            Caption caption;
            RectangleF bounds;
            double top, height, left, width, clipTop, clipHeight, clipLeft, clipWidth;
            string text;
            double rectY, rectHeight, rectX, rectWidth, overflow;
            RectangleF area;
            ImageSize image;
            Caption[] captions;
            int i;

            if (skip)
            {
                return;
            }

            if (context.GetNavigation() == null || context.GetNavigation().GetCaptions() == null)
            {
                return;
            }

            if (!context.CollectsCaptions())
            {
                return;
            }

            // Only PageGraphics and ImageSize targets can receive captions, so any other target
            // ends the method here.
            if (!(target is PageGraphics) && !(target is ImageSize))
            {
                return;
            }

            captions = context.GetNavigation().GetCaptions();

            for (i = 0; i < captions.Length; i++)
            {
                caption = captions[i];
                bounds = caption.Bounds;

                // This test runs in untransformed source coordinates, so it rejects an item before
                // any scaling is done.
                if (!context.IgnoresClipping() && context.GetClipRegion().Excludes(bounds.X, bounds.Y, bounds.Width, bounds.Height))
                    continue;

                // The source-to-page transform, for example bounds.Y 10, scaleY 2, origin.Y 100
                // and offsetY 50 give top 70.
                top = bounds.Y * scaleY + origin.Y - offsetY;
                height = bounds.Height * scaleY;
                left = bounds.X * scaleX + origin.X;
                width = bounds.Width * scaleX;
                clipTop = clip.Y;
                clipHeight = clip.Height;
                clipLeft = clip.X;
                clipWidth = clip.Width;

                // The caption is kept if its top edge lies in the clip, its bottom edge lies in
                // the clip, or it spans the whole clip height, and an edge that only touches the
                // clip still counts.
                if (!(top >= clipTop && top <= clipTop + clipHeight
                    || top + height >= clipTop && top + height <= clipTop + clipHeight
                    || top < clipTop && top + height > clipTop + clipHeight))
                    continue;

                if (!(left >= clipLeft && left <= clipLeft + clipWidth
                    || left + width >= clipLeft && left + width <= clipLeft + clipWidth
                    || left < clipLeft && left + width > clipLeft + clipWidth))
                    continue;

                text = caption.Text;

                // The vertical trim follows the same three cases, and the else branch's
                // bounds.Height * scaleY equals height. For example, with clip Y 0 and height 100,
                // top 80 and height 40 give overflow 20 and rectHeight 20.
                if (top >= clipTop && top <= clipTop + clipHeight)
                {
                    rectY = top;
                    overflow = top + height - (clip.Y + clip.Height);

                    if (overflow > 0)
                        rectHeight = height - overflow;
                    else
                        rectHeight = bounds.Height * scaleY;
                }
                else if (top + height >= clipTop && top + height <= clipTop + clipHeight)
                {
                    // The top edge is above the clip, so the area starts at the clip top. For
                    // example, top -10, height 30 and clipTop 0 give rectHeight 20.
                    rectY = clipTop;
                    rectHeight = top + height - clipTop;
                }
                else
                {
                    // The caption covers the clip on both sides, so the area is the full clip
                    // height.
                    rectY = clipTop;
                    rectHeight = clipHeight;
                }

                // The horizontal trim mirrors the vertical one, using left, width and the clip's X
                // range.
                if (left >= clipLeft && left <= clipLeft + clipWidth)
                {
                    rectX = left;
                    overflow = left + width - (clipLeft + clipWidth);

                    if (overflow > 0)
                        rectWidth = width - overflow;
                    else
                        rectWidth = width;
                }
                else if (left + width >= clipLeft && left + width <= clipLeft + clipWidth)
                {
                    rectX = clipLeft;
                    rectWidth = left + width - rectX;
                }
                else
                {
                    rectX = clipLeft;
                    rectWidth = clipWidth;
                }

                area = new RectangleF((float)rectX, (float)rectY, (float)rectWidth, (float)rectHeight);

                // Pages register the caption through the shared resources, while images collect it
                // as a text run.
                if (target is PageGraphics)
                {
                    resources.AddCaption(target as PageGraphics, area, text);
                }
                else
                {
                    image = target as ImageSize;

                    if (image != null)
                        image.GetTextRuns().Add(new TextRun(area, text));
                }
            }
        }


        /// <summary>
        /// Registers the labels that start inside the clip rectangle, nesting them when required
        /// </summary>
        private void LayoutLines(DocumentSettings target, DrawContext context, PointF origin, double scaleX, double scaleY, double offsetY, Stack parents, RectangleF clip)
        {
            int i;
            LabelItem label;
            uint number;
            RectangleF bounds;
            double top, left, clipTop, clipHeight, clipLeft, clipWidth;
            CellBounds destination;
            Owner parent;
            ItemRef last;
            Owner item;

            bool nested = context.GetOptions().NestLabels;

            if (context.GetNavigation() == null || context.GetNavigation().GetLabels() == null)
            {
                return;
            }

            if (!(target is PageGraphics))
            {
                return;
            }

            for (i = 0; i < context.GetNavigation().GetLabels().Count; i++)
            {
                label = (LabelItem)context.GetNavigation().GetLabels().GetByIndex(i);

                number = label.Number;
                bounds = label.Bounds;

                if (!context.IgnoresClipping() && context.GetClipRegion().Excludes(bounds.X, bounds.Y, bounds.Width, bounds.Height))
                    continue;

                top = bounds.Y * scaleY + origin.Y - offsetY;
                left = bounds.X * scaleX + origin.X;
                clipTop = clip.Y;
                clipHeight = clip.Height;
                clipLeft = clip.X;
                clipWidth = clip.Width;

                // Rounding to two decimals keeps float noise from dropping a label that starts
                // right at the clip top, so top 99.999 and clipTop 100 both become 100.00. The
                // label must start in [clipTop, clipTop + clipHeight), so unlike LayoutBlock the
                // bottom edge is excluded.
                if (Math.Round(top, 2) < Math.Round(clipTop, 2) || !(Math.Round(top, 2) < Math.Round(clipTop + clipHeight, 2)))
                    continue;

                // The left edge must lie in [clipLeft, clipLeft + clipWidth), with no rounding on
                // this axis.
                if (left < clipLeft || !(left < clipLeft + clipWidth))
                    continue;

                // Negative coordinates are clamped to zero so the destination stays on the page.
                if (left < 0)
                    left = 0;

                if (top < 0)
                    top = 0;

                // The destination points at the clamped position on this page.
                destination = resources.CreateDestination(target as PageGraphics, new PointF((float)left, (float)top));
                parent = null;

                if (nested)
                {
                    // Stack entries whose number is not smaller than the current label's number
                    // are popped. The parent is therefore the nearest earlier label with a smaller
                    // number. For example, with stacked numbers 1, 2 and 3, a new label numbered 2
                    // pops 3 and 2 and nests under 1.
                    while (parents.Count > 0)
                    {
                        last = (ItemRef)parents.Peek();

                        if (number > last.number)
                        {
                            parent = last.owner;
                            break;
                        }

                        parents.Pop();
                    }
                }

                // With no parent, or when nesting is off, the label goes to the top level of the
                // resources.
                if (parent == null)
                    item = resources.AddLabel(label.Label, destination);
                else
                    item = parent.GetChildren().AddLabel(label.Label, destination);

                // The pushed entry lets later labels nest under this one, and since the caller
                // owns the stack, nesting carries over between calls.
                if (nested)
                    parents.Push(new ItemRef(item, number));
            }
        }


        /// <summary>
        /// Assigns the page and position of the boxes that start inside the clip rectangle
        /// </summary>
        private void LayoutFragment(DocumentSettings target, DrawContext context, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clip)
        {
            int pageIndex;
            int i;
            BoxMetrics box;
            RectangleF bounds;
            double top, left, clipTop, clipHeight, clipLeft, clipWidth;
            PageGraphics page;

            if (context.GetNavigation() == null)
            {
                return;
            }

            if (!(target is PageGraphics))
            {
                return;
            }

            page = target as PageGraphics;
            // The page's position in the resources' page list is the index stored on each box
            // placed here.
            pageIndex = resources.GetPages().IndexOf(page);

            for (i = 0; i < context.GetNavigation().GetBoxes().Count; i++)
            {
                box = (BoxMetrics)context.GetNavigation().GetBoxes().GetByIndex(i);

                // A box that already has a page index is skipped, so the first call whose clip
                // contains the box's start claims it.
                if (box.GetPageIndex() >= 0)
                    continue;

                bounds = box.GetBounds();

                if (!context.IgnoresClipping() && context.GetClipRegion().Excludes(bounds.X, bounds.Y, bounds.Width, bounds.Height))
                    continue;

                top = bounds.Y * scaleY + origin.Y - offsetY;
                left = bounds.X * scaleX + origin.X;
                clipTop = clip.Y;
                clipHeight = clip.Height;
                clipLeft = clip.X;
                clipWidth = clip.Width;

                // Boxes use the same start-inside-clip rule as labels, including the rounding and
                // the excluded bottom and right edges.
                if (Math.Round(top, 2) < Math.Round(clipTop, 2) || !(Math.Round(top, 2) < Math.Round(clipTop + clipHeight, 2)))
                    continue;

                if (left < clipLeft || !(left < clipLeft + clipWidth))
                    continue;

                if (left < 0)
                    left = 0;

                if (top < 0)
                    top = 0;

                // The box keeps the clamped page coordinates together with the page index.
                box.SetLocation(new PointF((float)left, (float)top));
                box.SetPageIndex(pageIndex);
            }
        }
    }
}
