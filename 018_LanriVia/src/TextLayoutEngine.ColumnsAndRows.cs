/*
 * Projects column areas into a scaled, offset output space and records which element touches which
 * column, then draws row items relative to each row's header. PlaceElement walks the context's
 * column list, skips any column rejected by the context's ᜂ test, scales its area, and keeps it
 * only when it intersects the clip rectangle. FillRows runs only when context.asb() is true. It
 * resolves each row's header once, then passes the resulting bounds to ajb for every item in that
 * row.
 */
using System;
using System.Drawing;

namespace LanriVia
{
    internal partial class TextLayoutEngine : LayoutBase, IImageLayout
    {
        private void PlaceElement(DocumentSettings element, DrawContext context, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clip)
        {
            int elementIndex;
            int i;

            ColumnBlock column;
            double top;
            double height;
            double left;
            double width;
            double clipTop;
            double clipHeight;
            double clipLeft;
            double clipWidth;
            RectangleF bounds;

            if (context.asd() == null || context.asd().se() == null)
                return;

            // Elements that are not PageGraphics keep -1 here, so -1 is what gets recorded in the
            // columns they touch.
            elementIndex = -1;
            if (element is PageGraphics)
            {
                PageGraphics graphics = element as PageGraphics;
                elementIndex = resources.ᜱ().ayd(graphics);
            }

            element.acd();

            for (i = 0; i < context.asd().se().Count; ++i)
            {
                column = (ColumnBlock)context.asd().se().GetByIndex(i);

                RectangleF area = column.ᜍ();

                if (context.asp().ᜂ(area.X, area.Y, area.Width, area.Height))
                    continue;

                // Example: area.Y 10, scaleY 2, origin.Y 5 and offsetY 3 give top 22; area.Height
                // 4 gives height 8.
                top = area.Y * scaleY + origin.Y - offsetY;
                height = area.Height * scaleY;
                left = area.X * scaleX + origin.X;
                width = area.Width * scaleX;

                clipTop = clip.Y;
                clipHeight = clip.Height;
                clipLeft = clip.X;
                clipWidth = clip.Width;

                // Each interval overlaps when it starts inside the clip, ends inside it, or spans
                // it on both sides. A column that only touches the clip edge, ending exactly at
                // clipTop, fails all three tests.
                bool overlapsVertically =
                    (top >= clipTop && top < clipTop + clipHeight) ||
                    (top + height > clipTop && top + height <= clipTop + clipHeight) ||
                    (top < clipTop && top + height > clipTop + clipHeight);

                bool overlapsHorizontally =
                    (left >= clipLeft && left < clipLeft + clipWidth) ||
                    (left + width > clipLeft && left + width <= clipLeft + clipWidth);

                bool spansHorizontally = left < clipLeft && left + width > clipLeft + clipWidth;

                // A column wider than the clip on both sides is taken when it also overlaps
                // vertically.
                if (!overlapsVertically || !(overlapsHorizontally || spansHorizontally))
                    continue;

                bounds = new RectangleF((Single)left, (Single)top, (Single)width, (Single)height);

                // Bounds with zero or negative size after scaling are dropped, so ᜎ and ᜏ grow
                // together and stay aligned by position.
                if (bounds.Height > 0f && bounds.Width > 0f)
                {
                    column.ᜎ().Add(elementIndex);
                    column.ᜏ().Add(bounds);
                }
            }
        }

        private void FillRows(DrawContext context)
        {
            int rowIndex;
            PointF headerPoint;

            PageLayout row;
            CellBounds headerBounds;
            int itemIndex;
            RectangleF itemArea;
            PageGraphics itemGraphics;
            PageGraphics headerGraphics;

            if (context.asd() == null)
                return;

            if (!context.asb())
                return;

            for (rowIndex = 0; rowIndex < context.asd().sg().Count; ++rowIndex)
            {
                row = (PageLayout)context.asd().sg().GetByIndex(rowIndex);

                try
                {
                    // Rows with no items or a negative header index are skipped.
                    if (row.get_Items().Count > 0 && row.get_Header().ᜄ() >= 0)
                    {
                        headerPoint = row.get_Header().ᜅ();

                        headerGraphics = resources.ᜱ().axs(row.get_Header().ᜄ());
                        headerBounds = resources.ajb(headerGraphics, headerPoint);

                        for (itemIndex = 0; itemIndex < row.get_Items().Count; ++itemIndex)
                        {
                            // Columns is read with the item index. If it is shorter than Items,
                            // the exception escapes the inner try and the outer catch abandons the
                            // rest of that row.
                            itemArea = (RectangleF)row.get_Columns()[itemIndex];
                            itemGraphics = resources.ᜱ().axs((int)row.get_Items()[itemIndex]);

                            // This catch keeps one failing item from stopping the remaining items
                            // in the row.
                            try { resources.ajb(itemGraphics, headerBounds, itemArea); }
                            catch { }
                        }
                    }
                }
                catch { }
            }
        }
    }
}
