/*
 * Gives a partial renderer class one guard-and-forward routine per drawing primitive: rectangle,
 * quad, paired or single frame sequences, ellipse, bounds, line, segments and point array. Each
 * method returns false for a null context or a text element, and otherwise evaluates a geometry
 * predicate through a helper. For image elements, a true predicate leads to a redraw on the
 * current page's renderer. The draw flags are saved and set to Direct, a helper re-bases the
 * geometry, the page renderer is called, and the flags are put back. For other elements only the
 * predicate is returned and nothing is drawn.
 */
using System;
using System.Drawing;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer
    {
        /// <summary>
        /// Returns true only when RectangleExceedsBottom holds and the context is not a text
        /// element. For example, a non-image context with an exceeding rectangle yields true with
        /// nothing drawn, while an image context with a non-exceeding rectangle yields false.
        /// </summary>
        protected bool PaintRectangle(RectangleF rectangle, float firstValue, float secondValue, RenderContext context, RectangleF clipBounds)
        {
            bool result = false;
            // A null context short-circuits to false before any helper runs, so no page lookup
            // happens.
            if (context == null)
                return false;
            // Text elements are excluded before the predicate is computed, so
            // RectangleExceedsBottom is never called for them.
            if (IsTextElement(context))
                return result;

            bool exceeds = RectangleExceedsBottom(rectangle);
            if (IsImageElement(context))
            {
                // Image elements are forwarded only when the predicate holds; otherwise false is
                // returned and the page renderer is not touched.
                if (!exceeds)
                    return result;

                ElementContent page = GetCurrentPage();
                // The current flags are captured so that the Direct mode set for the forwarded
                // call can be undone afterwards, leaving the context in its previous drawing mode.
                DrawFlags savedFlags = context.GetDrawFlags();
                context.SetDrawFlags(DrawFlags.Direct);
                // RectangleF is a struct, so this re-based value changes only the local copy
                // handed to the page renderer; the caller's rectangle is unchanged.
                rectangle = ZeroRectangleY(rectangle);
                page.GetRenderer().RenderTextLines(rectangle, firstValue, secondValue, context, clipBounds);
                result = true;
                // Flags are restored after the page renderer returns, so later drawing on this
                // context runs with the saved flags again.
                context.SetDrawFlags(savedFlags);
            }
            else if (exceeds)
            {
                // Non-image, non-text elements only report the predicate; no drawing or flag
                // change takes place on this path.
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Same pattern as PaintRectangle, with AnyExceedsLimit over the four corners as the
        /// predicate and EmitQuad as the forwarded call.
        /// </summary>
        protected bool PaintQuad(PointF point1, PointF point2, PointF point3, PointF point4, RenderContext context, RectangleF clipBounds)
        {
            bool result = false;
            if (context == null)
                return false;
            if (IsTextElement(context))
                return result;

            bool exceeds = AnyExceedsLimit(point1, point2, point3, point4);
            if (IsImageElement(context))
            {
                if (!exceeds)
                    return result;

                ElementContent page = GetCurrentPage();
                DrawFlags savedFlags = context.GetDrawFlags();
                context.SetDrawFlags(DrawFlags.Direct);
                // The four points are by-value parameters, so shifting them through ref changes
                // only this method's locals, which are then passed to EmitQuad.
                ShiftByMinimum(ref point1, ref point2, ref point3, ref point4);
                page.GetRenderer().EmitQuad(point1, point2, point3, point4, context, clipBounds);
                result = true;
                context.SetDrawFlags(savedFlags);
            }
            else if (exceeds)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Both frame sequences are checked first, so a null one throws even when the context is
        /// null. The exception text comes from DecodeString with index 3 for either argument.
        /// </summary>
        protected bool PaintPathPair(PointF location, SizeF size, FrameSequence first, FrameSequence second, RenderContext context, RectangleF clipBounds)
        {
            if (first == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            if (second == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            if (context == null)
                return false;

            bool result = false;
            if (IsTextElement(context))
                return result;

            // SizeExceedsLimit takes the location and size together; the frame sequences play no
            // part in deciding whether to forward.
            bool exceeds = SizeExceedsLimit(location, size);
            if (IsImageElement(context))
            {
                if (!exceeds)
                    return result;

                ElementContent page = GetCurrentPage();
                DrawFlags savedFlags = context.GetDrawFlags();
                context.SetDrawFlags(DrawFlags.Direct);
                // Only the location is re-based through ZeroY; the size and both frame sequences
                // reach PlaceCore unchanged.
                location = ZeroY(location);
                page.GetRenderer().PlaceCore(location, size, first, second, context, clipBounds);
                result = true;
                context.SetDrawFlags(savedFlags);
            }
            else if (exceeds)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Differs from the other forwarders by also returning false when the context reports
        /// drawing as suspended. This is checked after the null-content test and before the
        /// element-type tests.
        /// </summary>
        protected bool PaintPathArea(PointF location, FrameSequence content, SizeF size, RenderContext context, RectangleF clipBounds)
        {
            if (content == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            if (context == null)
                return false;
            if (context.IsDrawingSuspended())
                return false;

            bool result = false;
            if (IsTextElement(context))
                return result;

            bool exceeds = SizeExceedsLimit(location, size);
            if (IsImageElement(context))
            {
                if (!exceeds)
                    return result;

                ElementContent page = GetCurrentPage();
                DrawFlags savedFlags = context.GetDrawFlags();
                context.SetDrawFlags(DrawFlags.Direct);
                location = ZeroY(location);
                // The argument order differs from PaintPathPair: here content comes before size,
                // as DrawWithBounds takes them.
                page.GetRenderer().DrawWithBounds(location, content, size, context, clipBounds);
                result = true;
                context.SetDrawFlags(savedFlags);
            }
            else if (exceeds)
            {
                result = true;
            }

            return result;
        }

        protected bool PaintEllipse(PointF center, float firstValue, float secondValue, float thirdValue, RenderContext context, RectangleF clipBounds)
        {
            bool result = false;
            if (context == null)
                return false;
            if (IsTextElement(context))
                return result;

            // Only the first and third scalars feed the predicate and the re-centring; the second
            // is passed to DrawEllipseBounded untouched.
            bool exceeds = OffsetExceedsLimit(center, firstValue, thirdValue);
            if (IsImageElement(context))
            {
                if (!exceeds)
                    return result;

                ElementContent page = GetCurrentPage();
                DrawFlags savedFlags = context.GetDrawFlags();
                context.SetDrawFlags(DrawFlags.Direct);
                center = CenterVertically(center, firstValue, thirdValue);
                page.GetRenderer().DrawEllipseBounded(center, firstValue, secondValue, thirdValue, context, clipBounds);
                result = true;
                context.SetDrawFlags(savedFlags);
            }
            else if (exceeds)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Shares the RectangleExceedsBottom predicate and the ZeroRectangleY adjustment with
        /// PaintRectangle, but forwards only the rectangle, to DrawRectangleBounded.
        /// </summary>
        protected bool PaintBounds(RectangleF rectangle, RenderContext context, RectangleF clipBounds)
        {
            bool result = false;
            if (context == null)
                return false;
            if (IsTextElement(context))
                return result;

            bool exceeds = RectangleExceedsBottom(rectangle);
            if (IsImageElement(context))
            {
                if (!exceeds)
                    return result;

                ElementContent page = GetCurrentPage();
                DrawFlags savedFlags = context.GetDrawFlags();
                context.SetDrawFlags(DrawFlags.Direct);
                rectangle = ZeroRectangleY(rectangle);
                page.GetRenderer().DrawRectangleBounded(rectangle, context, clipBounds);
                result = true;
                context.SetDrawFlags(savedFlags);
            }
            else if (exceeds)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Forwards a segment when EitherExceedsLimit holds for its endpoints. AlignToMinimum
        /// rewrites both local endpoints together before DrawLineWithBounds.
        /// </summary>
        protected bool PaintLine(PointF start, PointF end, RenderContext context, RectangleF clipBounds)
        {
            if (context == null)
                return false;

            bool result = false;
            if (IsTextElement(context))
                return result;

            bool exceeds = EitherExceedsLimit(start, end);
            if (IsImageElement(context))
            {
                if (!exceeds)
                    return result;

                ElementContent page = GetCurrentPage();
                DrawFlags savedFlags = context.GetDrawFlags();
                context.SetDrawFlags(DrawFlags.Direct);
                AlignToMinimum(ref start, ref end);
                page.GetRenderer().DrawLineWithBounds(start, end, context, clipBounds);
                result = true;
                context.SetDrawFlags(savedFlags);
            }
            else if (exceeds)
            {
                result = true;
            }

            return result;
        }

        protected bool PaintPolygon(PointF origin, PathSegment[] segments, RenderContext context, RectangleF clipBounds)
        {
            // A null segment array throws before the context test. An empty array, given a usable
            // context, is passed on to OffsetToLowest as it is.
            if (segments == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            if (context == null)
                return false;

            bool result = false;
            if (IsTextElement(context))
                return result;

            // OffsetToLowest supplies the predicate, while OffsetPointsToLowest separately
            // produces the re-based origin. The same segments array reference is then passed to
            // DrawSegments.
            bool exceeds = OffsetToLowest(origin, segments);
            if (IsImageElement(context))
            {
                if (!exceeds)
                    return result;

                ElementContent page = GetCurrentPage();
                DrawFlags savedFlags = context.GetDrawFlags();
                context.SetDrawFlags(DrawFlags.Direct);
                origin = OffsetPointsToLowest(origin, segments);
                page.GetRenderer().DrawSegments(origin, segments, context, clipBounds);
                result = true;
                context.SetDrawFlags(savedFlags);
            }
            else if (exceeds)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Unlike the other forwarders, the predicate here is AllWithinBounds, so forwarding
        /// happens when that check passes rather than when a limit is exceeded. A null array throws
        /// before the context is examined.
        /// </summary>
        protected bool PaintPolyline(PointF[] points, RenderContext context, RectangleF clipBounds)
        {
            if (points == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            if (context == null)
                return false;

            bool result = false;
            if (IsTextElement(context))
                return result;

            bool within = AllWithinBounds(points);
            if (IsImageElement(context))
            {
                if (!within)
                    return result;

                ElementContent page = GetCurrentPage();
                DrawFlags savedFlags = context.GetDrawFlags();
                context.SetDrawFlags(DrawFlags.Direct);
                // ShiftPointsDown's result is assigned to the local parameter; the caller's
                // variable still refers to the array it passed in.
                points = ShiftPointsDown(points);
                page.GetRenderer().DrawPolygonInBounds(points, context, clipBounds);
                result = true;
                context.SetDrawFlags(savedFlags);
            }
            else if (within)
            {
                // For non-image elements the within result is returned directly, in the same place
                // where the other methods return their exceeds result.
                result = true;
            }

            return result;
        }
    }
}
