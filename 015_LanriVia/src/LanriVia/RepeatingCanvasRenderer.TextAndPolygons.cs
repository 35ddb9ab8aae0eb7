/*
 * Provides the text, polygon and segment drawing entry points of the renderer. Each public
 * overload checks its arguments and fills in a null context or empty bounds, then hands off to
 * RenderText, DrawPolygonInBounds or DrawSegments. RenderText and DrawPolygonInBounds each let a
 * hook or an alternate path take over first. Otherwise they emit output through a fixed sequence
 * of Write, Render and Apply calls on the shared canvas and close with FinishPage.
 */
using System;
using DradaVexPdf;
using System.Drawing;


namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer
    {
        public void WriteText(PointF point, string text, TextFont font)
        {
            if (text == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }
            if (font == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }
            // A null context and empty bounds go through WriteTextInBounds, so this path also runs
            // PdfUtilities.Resolve on the font.
            this.WriteTextInBounds(point.X, point.Y, text, font, null, RectangleF.Empty);
        }
        public void WriteStyledText(PointF point, string text, TextFont font, RenderContext context)
        {
            if (text == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            }
            if (font == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            }
            this.RenderText(point, text, font, context, RectangleF.Empty);
        }
        public void RenderText(PointF point, string text, TextFont font, RenderContext context, RectangleF bounds)
        {
            if (context != null)
            {
                // The context is reset before the hook runs, so a locked or early-returning call
                // leaves it with empty bounds and -1 rather than the values from a previous call.
                context.ᣔ(RectangleF.Empty);
                context.ᣒ(-1);
            }
            // The arguments are packed together with the text command target and passed to
            // OnRender, so a handler can inspect the call and lock it.
            ParameterSet parameters = new ParameterSet(PdfUtilities.EnsureArguments(new object[] { point, text, font, context, bounds }), TextCommandTarget.ᜃ);
            this.OnRender(parameters);
            if (parameters.GetIsLocked())
            {
                return;
            }
            // When TryLayoutTextPoint returns true, the rest of the method is skipped, including
            // the null checks below and FinishPage.
            if (this.TryLayoutTextPoint(point, text, font, context, bounds))
            {
                return;
            }
            // These checks run only after the hook and the alternate path, so both can receive a
            // null text or font.
            if (text == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            }
            if (font == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            }
            this.WriteElement2(context);
            // HasVisibleArea is checked twice, before the canvas rect is rendered and after
            // layout, so RenderCanvasRect and ApplyPageState are called as a pair or not at all
            // for the same bounds and context.
            if (this.HasVisibleArea(bounds, context))
            {
                this.RenderCanvasRect(context, bounds);
            }
            SizeF size = this.MeasureTextLines(text, font, context);
            // The measured size is anchored at the draw point, so text at (10, 20) measuring 50 by
            // 12 yields the rectangle (10, 20, 50, 12).
            this.RenderElement(context, new RectangleF(point, size));
            if (context != null)
            {
                // The stored height is the smaller of the measured height and
                // GetVerticalOffset(point.Y): a height of 30 with an offset of 20 stores 20.
                context.ᣔ(new RectangleF(point.X, point.Y, size.Width, Math.Min(size.Height, this.GetVerticalOffset(point.Y))));
                AnnotationParent parent = this.Canvas() as AnnotationParent;
                // The second context value is set only when the canvas is an AnnotationParent, so
                // otherwise it stays at -1 from the reset.
                if (parent != null)
                {
                    context.ᣒ(this.layoutContext.mm().tv(parent));
                }
            }
            this.LayoutText(point.X, point.Y, text, font, context);
            if (this.HasVisibleArea(bounds, context))
            {
                this.ApplyPageState(context);
            }
            this.WriteBlock(context);
            this.FinishPage();
        }
        public void WriteTextAtCoords(float x, float y, string text, TextFont font)
        {
            if (text == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }
            if (font == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }
            this.WriteTextAtPoint(x, y, text, font, null);
        }
        public void WriteTextAtPoint(float x, float y, string text, TextFont font, RenderContext context)
        {
            if (text == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }
            if (font == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }
            PointF point = new PointF(x, y);
            this.RenderText(point, text, font, context, RectangleF.Empty);
        }
        public void WriteTextInBounds(float x, float y, string text, TextFont font, RenderContext context, RectangleF bounds)
        {
            if (text == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }
            if (font == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }
            // Only this overload calls Resolve on the font before rendering; the other text entry
            // points reach RenderText without it.
            PdfUtilities.Resolve(font, true);
            PointF point = new PointF(x, y);
            this.RenderText(point, text, font, context, bounds);
        }
        public void DrawPolygon(PointF[] points)
        {
            if (points == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }
            this.DrawPolygonClipped(points, null);
        }
        public void DrawPolygonClipped(PointF[] points, RenderContext context)
        {
            this.DrawPolygonInBounds(points, context, RectangleF.Empty);
        }
        public void DrawPolygonInBounds(PointF[] points, RenderContext context, RectangleF bounds)
        {
            if (points == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            }
            // If PaintPolyline handles the points, no canvas rect, borders or path output is
            // written.
            if (this.PaintPolyline(points, context, bounds))
            {
                return;
            }
            this.RenderCanvasRect(context, bounds);
            this.DrawBorders(context, bounds);
            // The element is rendered with the bounds of the untransformed points, while the path
            // itself is written with transformed coordinates.
            RectangleF pointsBounds = this.GetBounds(points);
            this.RenderElement(context, pointsBounds);
            // Here points[0] is read, so an empty array throws IndexOutOfRangeException at this
            // line unless PaintPolyline returned true.
            PointF firstPoint = points[0];
            // PointF is a value type, so scaling this copy leaves the caller's array unchanged.
            firstPoint.X = this.TransformUnit(firstPoint.X);
            firstPoint.Y = this.TransformUnit(firstPoint.Y);
            firstPoint = this.TransformPoint(firstPoint);
            this.WriteElement(context);
            // The first vertex is written with WritePoint and each later one with WritePoint2, and
            // every vertex goes through TransformUnit on both axes and then TransformPoint.
            this.WritePoint(firstPoint);
            for (int index = 1; index < points.Length; index++)
            {
                PointF point = points[index];
                point.X = this.TransformUnit(point.X);
                point.Y = this.TransformUnit(point.Y);
                point = this.TransformPoint(point);
                this.WritePoint2(point);
            }
            // The closing calls mirror the opening ones: WriteElementReversed follows
            // WriteElement, and ApplyPageState and FinishPage end the method as they end
            // RenderText.
            this.WriteSpacing();
            this.WriteElementReversed(context);
            this.ApplyPageState(context);
            this.FinishPage();
        }
        public void DrawTextBlocks(PointF origin, PathSegment[] segments)
        {
            if (segments == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }
            // A null context and empty bounds are passed, so DrawSegments receives the same
            // arguments as from the other two overloads apart from those defaults.
            this.DrawSegments(origin, segments, null, RectangleF.Empty);
        }
        public void DrawTextBlocksWithPlacement(PointF origin, PathSegment[] segments, RenderContext context)
        {
            if (segments == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            }
            this.DrawSegments(origin, segments, context, RectangleF.Empty);
        }
        public void DrawTextBlocksInBounds(PointF origin, PathSegment[] segments, RectangleF bounds)
        {
            if (segments == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            this.DrawSegments(origin, segments, null, bounds);
        }
    }
}
