/*
 * Projects recorded clickable areas from layout coordinates onto the page and files those that
 * overlap the visible band. PlaceItems and CollectItems follow one pattern: scale each area's
 * bounds, shift them by origin and offsetY, test overlap with clipRect, then append an index and a
 * rectangle to the area's two parallel lists. PlaceItems trims the rectangle to clipRect, while
 * CollectItems keeps it whole. ProcessNodes then walks the repeating blocks and asks the layout
 * context to place each row of a block against one shared viewport.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
    {
        /// <summary>
        /// clipRect.Width and clipRect.Height are used as extents, so the band is [Y, Y+Height) by
        /// [X, X+Width). Each surviving area gets one entry in Items and one in Subitems, which
        /// keeps the two lists index-aligned.
        /// </summary>
        private void PlaceItems(ElementContent content, RenderContext renderContext, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clipRect)
        {
            if (renderContext.ᣁ() == null || renderContext.ᣁ().bge() == null)
                return;

            // Stays -1 when content is not an AnnotationParent, so such areas are still recorded,
            // but with -1 instead of a value from tv.
            int font_index = -1;
            if (content is AnnotationParent)
                font_index = layoutContext.mm().tv(content as AnnotationParent);

            content.og();

            for (int i = 0; i < renderContext.ᣁ().bge().Count; i++)
            {
                CanvasItem on = (CanvasItem)renderContext.ᣁ().bge().GetByIndex(i);

                RectangleF by = on.Bounds();

                // The ᜁ test only runs when ᢹ() is false; when ᢹ() is true, every area reaches the
                // overlap test.
                if (!renderContext.ᢹ() && renderContext.ᣍ().ᜁ((double)by.X, (double)by.Y, (double)by.Width, (double)by.Height))
                    continue;

                // Only the vertical axis subtracts offsetY; both axes are scaled and then shifted
                // by origin.
                double m = by.Y * scaleY + origin.Y - offsetY;
                double @is = by.Height * scaleY;
                double n = by.X * scaleX + origin.X;
                double @do = by.Width * scaleX;

                double rect_top = clipRect.Y;
                double rect_bottom = clipRect.Height;
                double rect_left = clipRect.X;
                double rect_right = clipRect.Width;

                // True when the area starts inside the band, ends inside it, or spans past both
                // edges. An area that ends exactly at the top edge, or starts exactly at the
                // bottom edge, is excluded.
                bool verticalOverlap = (m >= rect_top && m < rect_top + rect_bottom)
                    || (m + @is > rect_top && m + @is <= rect_top + rect_bottom)
                    || (m < rect_top && m + @is > rect_top + rect_bottom);

                bool horizontalOverlap = (n >= rect_left && n < rect_left + rect_right)
                    || (n + @do > rect_left && n + @do <= rect_left + rect_right)
                    || (n < rect_left && n + @do > rect_left + rect_right);

                if (!(verticalOverlap && horizontalOverlap))
                    continue;

                // clip vertically
                double top = m;
                double height = @is;
                // Example: with band Y=100 and Height=500 (100 to 600), an area at m=550 with
                // height 100 overflows by 50, so it keeps top 550 and height 50.
                if (m >= rect_top && m < rect_top + rect_bottom)
                {
                    double width_below_rect = m + @is - (clipRect.Y + clipRect.Height);
                    height = width_below_rect > 0 ? @is - width_below_rect : by.Height * scaleY;
                }
                else if (m + @is > rect_top && m + @is <= rect_top + rect_bottom)
                {
                    // Starts above the band but ends inside it. For example, m=50 with height 100
                    // ends at 150, giving top 100 and height 50.
                    top = rect_top;
                    height = m + @is - rect_top;
                }
                else
                {
                    // Reached only when the area covers the whole band, so the result is the
                    // band's own top and height.
                    top = rect_top;
                    height = rect_bottom;
                }

                // clip horizontally
                double left = n;
                double width = @do;
                // Uses the same three cases as the vertical clip, applied to the band's X and
                // Width.
                if (n >= rect_left && n < rect_left + rect_right)
                {
                    double width_right_rect = n + @do - (rect_left + rect_right);
                    width = width_right_rect > 0 ? @do - width_right_rect : @do;
                }
                else if (n + @do > rect_left && n + @do <= rect_left + rect_right)
                {
                    left = rect_left;
                    width = n + @do - left;
                }
                else
                {
                    left = rect_left;
                    width = rect_right;
                }

                RectangleF new_v = new RectangleF((float)left, (float)top, (float)width, (float)height);

                // A zero-size area still passes the overlap test when it starts inside the band,
                // so this check drops it.
                if (new_v.Height > 0 && new_v.Width > 0)
                {
                    on.Items().Add(font_index);
                    on.Subitems().Add(new_v);
                }
            }
        }

        /// <summary>
        /// Selects areas as PlaceItems does, but over bgf(). It skips an area whenever ᜂ is true,
        /// with no ᢹ condition.
        /// </summary>
        private void CollectItems(ElementContent content, RenderContext renderContext, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clipRect)
        {
            if (renderContext.ᣁ() == null || renderContext.ᣁ().bgf() == null)
                return;

            int font_index = -1;
            if (content is AnnotationParent)
                font_index = layoutContext.mm().tv(content as AnnotationParent);

            content.og();

            for (int i = 0; i < renderContext.ᣁ().bgf().Count; i++)
            {
                CanvasItem on = (CanvasItem)renderContext.ᣁ().bgf().GetByIndex(i);

                RectangleF by = on.Bounds();

                if (renderContext.ᣍ().ᜂ(by.X, by.Y, by.Width, by.Height))
                    continue;

                double m = by.Y * scaleY + origin.Y - offsetY;
                double @is = by.Height * scaleY;
                double n = by.X * scaleX + origin.X;
                double @do = by.Width * scaleX;

                double rect_top = clipRect.Y;
                double rect_bottom = clipRect.Height;
                double rect_left = clipRect.X;
                double rect_right = clipRect.Width;

                bool verticalOverlap = (m >= rect_top && m < rect_top + rect_bottom)
                    || (m + @is > rect_top && m + @is <= rect_top + rect_bottom)
                    || (m < rect_top && m + @is > rect_top + rect_bottom);

                bool horizontalOverlap = (n >= rect_left && n < rect_left + rect_right)
                    || (n + @do > rect_left && n + @do <= rect_left + rect_right)
                    || (n < rect_left && n + @do > rect_left + rect_right);

                if (!(verticalOverlap && horizontalOverlap))
                    continue;

                // Not trimmed: an area that sticks out of the band is stored at its full scaled
                // size and position.
                RectangleF new_v = new RectangleF((float)n, (float)m, (float)@do, (float)@is);

                if (new_v.Height > 0 && new_v.Width > 0)
                {
                    on.Items().Add(font_index);
                    on.Subitems().Add(new_v);
                }
            }
        }

        private void ProcessNodes(RenderContext renderContext)
        {
            // Does nothing unless ᢻ() is true.
            if (renderContext.ᣁ() == null || !renderContext.ᢻ())
                return;

            for (int i = 0; i < renderContext.ᣁ().bgh().Count; i++)
            {
                RepeatingBlock at = (RepeatingBlock)renderContext.ᣁ().bgh().GetByIndex(i);

                try
                {
                    // Skips blocks that have no rows or a negative ᜄ index.
                    if (at.Rows().Count > 0 && at.Element().ᜄ() >= 0)
                    {
                        PointF sp = at.Element().ᜅ();

                        AnnotationParent gj = layoutContext.mm().tk(at.Element().ᜄ());

                        // One viewport, built from the block's element and its ᜅ point, is reused
                        // for every row of the block.
                        IViewport jy = layoutContext.mf(gj, sp);

                        for (int k = 0; k < at.Rows().Count; k++)
                        {
                            // Columns()[k] pairs with Rows()[k], so Columns must hold at least as
                            // many entries as Rows. An exception here is caught by the outer
                            // handler, and this block's remaining rows are skipped.
                            RectangleF rec = (RectangleF)at.Columns()[k];

                            AnnotationParent anj = layoutContext.mm().tk((int)at.Rows()[k]);

                            // An exception while placing one row is swallowed, so the block's
                            // other rows are still placed.
                            try
                            {
                                layoutContext.mf(anj, jy, rec);
                            }
                            catch { }
                        }
                    }
                }
                catch { }
            }
        }
    }
}
