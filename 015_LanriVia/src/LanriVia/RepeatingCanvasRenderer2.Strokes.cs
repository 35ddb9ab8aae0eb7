/*
 * Strokes lines, polylines, polygons, rectangles and GraphicsPath outlines with a Pen onto one or
 * more render targets. Each public method checks its arguments, returns early for an empty pen or
 * for a dash style with no segments, and turns the pen into a RenderContext through
 * CanvasHelper.CreatePenContext. It then calls RenderPathSegments once and sends the shape to the
 * targets. When isVisible is false the primary target is Page(); when it is true, the primary
 * targets are the headerElements renderers. Every BandRun and DecorationRun renderer is drawn to
 * afterwards in both cases.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer2 : CanvasRendererBase
    {
        private bool containerClosed;
        /// <summary>
        /// Picks the primary target: false sends strokes to Page(), true sends them to each
        /// headerElements renderer instead.
        /// </summary>
        private bool isVisible;
        private ClipRegion[] headerElements;
        private BandRun[] curveSegments;
        private DecorationRun[] imageLayers;
        /// <summary>
        /// Supplies the hairline width added in ResetStrokeState; when null, no width is added.
        /// </summary>
        private RenderContext renderContext;
        private bool isDirty;

        /// <summary>
        /// Strokes the polyline at the pen's own width, because adjustWidth is false.
        /// </summary>
        public void DrawPolyline(Pen pen, PointF[] points)
        {
            this.ResetStrokeState(pen, points, false);
        }

        /// <summary>
        /// Draws the polyline one segment at a time, from each point to the next, and then draws
        /// the end and start caps. With adjustWidth set, a line width of 1 or less is widened by
        /// the hairline width. For example, a width of 0.5 with a hairline width of 0.3 becomes
        /// 0.8.
        /// </summary>
        public void ResetStrokeState(Pen pen, PointF[] points, bool adjustWidth)
        {
            if (pen == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
            }

            if (points == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
            }

            // At least two points are needed to form a segment; a shorter array throws.
            int pointCount = points.Length;
            if (pointCount < 2)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
            }

            if (CanvasHelper.IsEmptyPen(this, pen))
            {
                return;
            }

            RenderContext context = CanvasHelper.CreatePenContext(this, pen);

            if (adjustWidth && context.GetLineWidth() <= 1f)
            {
                float extraWidth = renderContext != null ? renderContext.GetHairlineWidth() : 0f;
                context.SetLineWidth(context.GetLineWidth() + extraWidth);
            }

            // A dash style with zero segments would draw nothing, so the method stops before any
            // target is touched.
            if (context != null && context.GetDashStyle() != null && context.GetDashStyle().GetSegmentCount() == 0)
            {
                return;
            }

            PointF previous = points[0];
            // Runs once before the first segment, not once per segment.
            this.RenderPathSegments();

            // Draws every segment on the primary target first, then on every band renderer, then
            // on every decoration renderer, so later layers paint over earlier ones.
            for (int index = 1; index < pointCount; index++)
            {
                PointF current = points[index];

                if (!this.isVisible)
                {
                    this.Page().DrawLine(previous, current, context, this.CurrentBounds());
                }
                else if (this.headerElements != null && this.headerElements.Length != 0)
                {
                    ClipRegion[] headers = this.headerElements;
                    for (int i = 0; i < headers.Length; i++)
                    {
                        headers[i].GetRenderer().DrawLine(previous, current, context, this.CurrentBounds());
                    }
                }

                if (this.curveSegments != null)
                {
                    BandRun[] bands = this.curveSegments;
                    for (int i = 0; i < bands.Length; i++)
                    {
                        bands[i].GetRenderer().DrawLine(previous, current, context, this.CurrentBounds());
                    }
                }

                if (this.imageLayers != null)
                {
                    DecorationRun[] decorations = this.imageLayers;
                    for (int i = 0; i < decorations.Length; i++)
                    {
                        decorations[i].GetRenderer().DrawLine(previous, current, context, this.CurrentBounds());
                    }
                }

                previous = current;
            }

            // Caps use their own solid context in the pen colour rather than the stroke context.
            // halfWidth comes from pen.Width, so any hairline widening does not change cap size; a
            // 4-unit pen gives caps with a half-width of 2.
            RenderContext capContext = new Canvas();
            capContext.SetStrokeColor(PdfColor2.FromColor(pen.Color));
            capContext.SetBrushStyle(BrushStyles.Solid);
            float halfWidth = pen.Width / 2f;

            LineCap cap = pen.EndCap;
            // With at least two points guaranteed above, this draws the end cap from the last two
            // points. For three points it uses indices 1 and 2.
            if (pointCount > 1 || cap == LineCap.Round)
            {
                this.DrawCappedLine(cap, points, pointCount - 2, pointCount - 1, halfWidth, capContext);
            }

            cap = pen.StartCap;
            if (pointCount > 1 || cap == LineCap.Round)
            {
                // The start cap always uses the first segment, points 0 and 1.
                this.DrawCappedLine(cap, points, 0, 1, halfWidth, capContext);
            }
        }

        /// <summary>
        /// Unlike the polyline path, this hands the whole GraphicsPath to ApplyToPath after the
        /// shared segment step, and does not dispatch to targets here.
        /// </summary>
        public void StrokeGraphicsPath(Pen pen, GraphicsPath path)
        {
            if (pen == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }

            if (path == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }

            if (CanvasHelper.IsEmptyPen(this, pen))
            {
                return;
            }

            RenderContext context = CanvasHelper.CreatePenContext(this, pen);

            // Skipped for the same zero-segment dash reason as the other stroke methods.
            if (context != null && context.GetDashStyle() != null && context.GetDashStyle().GetSegmentCount() == 0)
            {
                return;
            }

            this.RenderPathSegments();
            this.ApplyToPath(path, context);
        }

        /// <summary>
        /// Draws the polygon as one shape on each target, not segment by segment. The points array
        /// is only null-checked, so an empty or one-point array is passed on as is.
        /// </summary>
        public void DrawPolygon(Pen pen, PointF[] points)
        {
            if (pen == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }

            if (points == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }

            if (CanvasHelper.IsEmptyPen(this, pen))
            {
                return;
            }

            RenderContext context = CanvasHelper.CreatePenContext(this, pen);

            if (context != null && context.GetDashStyle() != null && context.GetDashStyle().GetSegmentCount() == 0)
            {
                return;
            }

            this.RenderPathSegments();

            // Target choice matches ResetStrokeState: Page() when isVisible is false, otherwise
            // every header renderer.
            if (!this.isVisible)
            {
                this.Page().DrawPolygon(points, context, this.CurrentBounds());
            }
            else if (this.headerElements != null && this.headerElements.Length != 0)
            {
                ClipRegion[] headers = this.headerElements;
                for (int i = 0; i < headers.Length; i++)
                {
                    headers[i].GetRenderer().DrawPolygon(points, context, this.CurrentBounds());
                }
            }

            // Band and decoration renderers receive the polygon whatever isVisible is.
            if (this.curveSegments != null)
            {
                BandRun[] bands = this.curveSegments;
                for (int i = 0; i < bands.Length; i++)
                {
                    bands[i].GetRenderer().DrawPolygon(points, context, this.CurrentBounds());
                }
            }

            if (this.imageLayers != null)
            {
                DecorationRun[] decorations = this.imageLayers;
                for (int i = 0; i < decorations.Length; i++)
                {
                    decorations[i].GetRenderer().DrawPolygon(points, context, this.CurrentBounds());
                }
            }
        }

        /// <summary>
        /// Only the pen is checked; RectangleF is a value type and cannot be null.
        /// </summary>
        public void StrokeRectangleAt(Pen pen, RectangleF rectangle, float offsetX, float offsetY)
        {
            if (pen == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }

            // The offsets are negated before use, so an offsetX of 10 reaches every DrawRectangle
            // call as -10.
            offsetX *= -1f;
            offsetY *= -1f;

            if (CanvasHelper.IsEmptyPen(this, pen))
            {
                return;
            }

            RenderContext context = CanvasHelper.CreatePenContext(this, pen);

            if (context != null && context.GetDashStyle() != null && context.GetDashStyle().GetSegmentCount() == 0)
            {
                return;
            }

            this.RenderPathSegments();

            // Every target gets the same rectangle, negated offsets, context and CurrentBounds(),
            // in the same primary, band, decoration order as the other shapes.
            if (!this.isVisible)
            {
                this.Page().DrawRectangle(rectangle, offsetX, offsetY, context, this.CurrentBounds());
            }
            else if (this.headerElements != null && this.headerElements.Length != 0)
            {
                ClipRegion[] headers = this.headerElements;
                for (int i = 0; i < headers.Length; i++)
                {
                    headers[i].GetRenderer().DrawRectangle(rectangle, offsetX, offsetY, context, this.CurrentBounds());
                }
            }

            if (this.curveSegments != null)
            {
                BandRun[] bands = this.curveSegments;
                for (int i = 0; i < bands.Length; i++)
                {
                    bands[i].GetRenderer().DrawRectangle(rectangle, offsetX, offsetY, context, this.CurrentBounds());
                }
            }

            if (this.imageLayers != null)
            {
                DecorationRun[] decorations = this.imageLayers;
                for (int i = 0; i < decorations.Length; i++)
                {
                    decorations[i].GetRenderer().DrawRectangle(rectangle, offsetX, offsetY, context, this.CurrentBounds());
                }
            }
        }
    }
}
