/*
 * Renders pie, arc and arc-to records, and handles close-figure and fill-path records, for
 * PathRenderer. Pie and arc share one angle calculation: the start and end points are transformed
 * and turned into angles about the center of the transformed bounding box. The difference between
 * the angles is then forced below zero before it is handed to GDI+. While the device state has a
 * path open, shapes are only added to its GraphicsPath; otherwise they are painted at once, with
 * the hidden-area check, segment, box and frame lookups, and a reset of the lookups. Arcs and
 * fills also call the matching GDI function on the device context, and FillShape clears the path
 * afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class PathRenderer : IPathRenderer
    {
        private void RenderPie(IntPtr recordPointer)
        {
            ArcElement arc = (ArcElement)this.ReadRecord(recordPointer, typeof(ArcElement));
            // Unlike in RenderArcPath, the bounds are truncated to a whole-number Rectangle, and
            // that rectangle is used for both the center and the drawing.
            Rectangle rect = Rectangle.Truncate(this.TransformRect(BoundsCalculator.ToRectangleF(arc.Bounds)));
            // The center is the midpoint of the truncated box; Left 10 and Right 31 give 41 / 2f =
            // 20.5.
            float centerX = (rect.Left + rect.Right) / 2f;
            float centerY = (rect.Top + rect.Bottom) / 2f;
            PointF start = this.TransformPoint(PointRecord.ToPointF(arc.Start));
            PointF end = this.TransformPoint(PointRecord.ToPointF(arc.End));
            float startAngle = this.ComputeArcAngle(centerX, centerY, start.X, start.Y);
            float sweep = this.ComputeArcAngle(centerX, centerY, end.X, end.Y);
            // The sweep is the end angle minus the start angle, moved below zero. Start 30 and end
            // 90 give 60, then -300; start 90 and end 30 give -60, unchanged; equal angles give 0,
            // then -360, a full turn.
            sweep -= startAngle;
            sweep = sweep < 0f ? sweep : sweep - 360f;

            // Inside a path the pie is only added, and none of the painting or lookups run.
            if (this.GetDeviceState().IsInPath())
            {
                this.GetDeviceState().GetPath().AddPie(rect, startAngle, sweep);
                return;
            }

            RectangleF bounds = rect;
            bool hidden = false;
            if (renderContext.GetHiddenAreas().Count() > 0)
                hidden = renderContext.GetHiddenAreas().Covers(bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
            if (hidden)
                return;

            // The lookups here pass the page index, and they use the pie's full bounding box.
            if (isActive)
            {
                LayoutSegment[] segments = renderContext.GetLayoutLines().FindSegments(renderContext.GetOffsetY() + bounds.Y, renderContext.GetPageInfo().PageIndex, bounds.Height);
                this.SetLayoutSegments(segments);
            }
            if (renderContext.GetPageBoxes().Count() > 0)
            {
                PageBox[] boxes = renderContext.GetPageBoxes().Find(renderContext.GetPageInfo().PageIndex, bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                this.SetPageBoxes(boxes);
            }
            if (renderContext.GetPageFrames().Count() > 0)
            {
                PageFrame[] frames = renderContext.GetPageFrames().Find(renderContext.GetPageInfo().PageIndex, bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                this.SetPageFrames(frames);
            }

            // The fill needs a brush and CanFill, while the outline needs only a pen; the outline
            // is drawn after the fill, so it lies over it.
            if (this.GetDeviceState().GetBrush() != null && renderContext.CanFill())
                this.GetCanvas().FillPie(this.GetDeviceState().GetBrush(), rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweep);
            if (this.GetDeviceState().GetPen() != null)
                this.GetCanvas().DrawPie(this.GetDeviceState().GetPen(), (RectangleF)rect, startAngle, sweep);

            if (isActive)
                this.SetLayoutSegments(null);
            this.SetPageBoxes(null);
            this.SetPageFrames(null);
        }

        /// <summary>
        /// Draws an arc; with arcTo, it first draws a straight line from the current point to where
        /// the arc begins. The rectangle stays a RectangleF here and is not truncated.
        /// </summary>
        private void RenderArcPath(IntPtr recordPointer, bool arcTo)
        {
            ArcElement arc = (ArcElement)this.ReadRecord(recordPointer, typeof(ArcElement));
            RectangleF rect = this.TransformRect(BoundsCalculator.ToRectangleF(arc.Bounds));
            float centerX = (rect.Left + rect.Right) / 2f;
            float centerY = (rect.Top + rect.Bottom) / 2f;
            PointF start = this.TransformPoint(PointRecord.ToPointF(arc.Start));
            PointF end = this.TransformPoint(PointRecord.ToPointF(arc.End));
            float startAngle = this.ComputeArcAngle(centerX, centerY, start.X, start.Y);
            float sweep = this.ComputeArcAngle(centerX, centerY, end.X, end.Y);
            sweep -= startAngle;
            sweep = sweep < 0f ? sweep : sweep - 360f;

            // The connecting line is computed only for arcTo; otherwise both ends stay empty and
            // are never used.
            PointF lineStart = PointF.Empty;
            PointF lineEnd = PointF.Empty;
            if (arcTo)
            {
                lineStart = this.TransformPoint(this.GetDeviceState().GetCurrentPoint());
                // The line's end comes from ArcToCurrentPoint on the raw bounds and start point,
                // and is transformed afterwards, like the current point above.
                lineEnd = this.ArcToCurrentPoint(BoundsCalculator.ToRectangle(arc.Bounds), PointRecord.ToPoint(arc.Start));
                lineEnd = this.TransformPoint(lineEnd);
            }

            if (this.GetDeviceState().IsInPath())
            {
                // In a path, the connecting line is added before the arc, so the figure runs on
                // without a gap.
                if (arcTo)
                    this.GetDeviceState().GetPath().AddLine(lineStart, lineEnd);
                this.GetDeviceState().GetPath().AddArc(rect, startAngle, sweep);
            }
            else if (this.GetDeviceState().GetPen() != null)
            {
                // Outside a path nothing is painted without a pen. The line and the arc are
                // checked and painted as two separate shapes, each with its own hidden-area test
                // and lookups.
                if (arcTo)
                {
                    PointF[] linePoints = new PointF[] { lineStart, lineEnd };
                    // The line bounds come from a min/max pass over the two ends: (5, 10) and (20,
                    // 4) give X 5, Y 4, width 15 and height 6. Starting from float.MaxValue and
                    // float.MinValue lets the first point set every limit.
                    float minX = float.MaxValue;
                    float maxX = float.MinValue;
                    float minY = float.MaxValue;
                    float maxY = float.MinValue;
                    foreach (PointF point in linePoints)
                    {
                        if (point.Y < minY)
                            minY = point.Y;
                        if (point.X < minX)
                            minX = point.X;
                        if (point.Y > maxY)
                            maxY = point.Y;
                        if (point.X > maxX)
                            maxX = point.X;
                    }
                    RectangleF lineBounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
                    bool lineHidden = false;
                    if (renderContext.GetHiddenAreas().Count() > 0)
                        lineHidden = renderContext.GetHiddenAreas().Covers(lineBounds.X, renderContext.GetOffsetY() + lineBounds.Y, lineBounds.Width, lineBounds.Height);

                    if (!lineHidden)
                    {
                        if (isActive)
                        {
                            // The segment lookup takes the line's top and height directly; for two
                            // points these equal lineBounds' Y and height.
                            float lineTop = Math.Min(lineStart.Y, lineEnd.Y);
                            float lineHeight = Math.Abs(lineStart.Y - lineEnd.Y);
                            LayoutSegment[] lineSegments = renderContext.GetLayoutLines().FindSegments(renderContext.GetOffsetY() + lineTop, renderContext.GetPageInfo().PageIndex, lineHeight);
                            this.SetLayoutSegments(lineSegments);
                        }
                        if (renderContext.GetPageBoxes().Count() > 0)
                        {
                            PageBox[] lineBoxes = renderContext.GetPageBoxes().Find(renderContext.GetPageInfo().PageIndex, lineBounds.X, renderContext.GetOffsetY() + lineBounds.Y, lineBounds.Width, lineBounds.Height);
                            this.SetPageBoxes(lineBoxes);
                        }
                        if (renderContext.GetPageFrames().Count() > 0)
                        {
                            PageFrame[] lineFrames = renderContext.GetPageFrames().Find(renderContext.GetPageInfo().PageIndex, lineBounds.X, renderContext.GetOffsetY() + lineBounds.Y, lineBounds.Width, lineBounds.Height);
                            this.SetPageFrames(lineFrames);
                        }

                        this.GetCanvas().DrawLines(this.GetDeviceState().GetPen(), linePoints);

                        if (isActive)
                            this.SetLayoutSegments(null);
                        this.SetPageBoxes(null);
                        this.SetPageFrames(null);
                    }
                }

                // A hidden line does not suppress the arc; the arc's own box is tested separately.
                RectangleF bounds = rect;
                bool hidden = false;
                if (renderContext.GetHiddenAreas().Count() > 0)
                    hidden = renderContext.GetHiddenAreas().Covers(bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);

                if (!hidden)
                {
                    if (isActive)
                    {
                        LayoutSegment[] segments = renderContext.GetLayoutLines().FindSegments(renderContext.GetOffsetY() + rect.Y, renderContext.GetPageInfo().PageIndex, rect.Height);
                        this.SetLayoutSegments(segments);
                    }
                    if (renderContext.GetPageBoxes().Count() > 0)
                    {
                        PageBox[] boxes = renderContext.GetPageBoxes().Find(renderContext.GetPageInfo().PageIndex, bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                        this.SetPageBoxes(boxes);
                    }
                    if (renderContext.GetPageFrames().Count() > 0)
                    {
                        PageFrame[] frames = renderContext.GetPageFrames().Find(renderContext.GetPageInfo().PageIndex, bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                        this.SetPageFrames(frames);
                    }

                    this.GetCanvas().DrawArc(this.GetDeviceState().GetPen(), rect, startAngle, sweep);

                    if (isActive)
                        this.SetLayoutSegments(null);
                    this.SetPageBoxes(null);
                    this.SetPageFrames(null);
                }
            }

            // GDI approach
            Point startPoint = PointRecord.ToPoint(arc.Start);
            Point endPoint = PointRecord.ToPoint(arc.End);
            // The GDI call runs however the managed drawing went (in a path, with no pen, or
            // hidden), using untransformed record coordinates. GDI ArcTo also moves the device
            // context's current position to the arc's end.
            if (arcTo)
                GdiNative.ArcTo(this.GetDeviceState().GetHdc(), arc.Bounds.Left, arc.Bounds.Top, arc.Bounds.Right, arc.Bounds.Bottom, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
            else
                GdiNative.Arc(this.GetDeviceState().GetHdc(), arc.Bounds.Left, arc.Bounds.Top, arc.Bounds.Right, arc.Bounds.Bottom, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
        }

        private void ClosePath(IntPtr recordPointer)
        {
            // The figure is closed in both the GraphicsPath and the GDI path so they stay in step;
            // outside a path the record does nothing.
            if (this.GetDeviceState().IsInPath())
            {
                this.GetDeviceState().GetPath().CloseFigure();
                GdiNative.CloseFigure(this.GetDeviceState().GetHdc());
            }
        }

        /// <summary>
        /// Fills the finished path. It acts only once the path exists and is no longer open, that
        /// is, after the end-path record.
        /// </summary>
        private void FillShape(IntPtr recordPointer)
        {
            this.ReadRecord(recordPointer, typeof(PathElement));
            GraphicsPath path = this.GetDeviceState().GetPath();
            if (path != null && !this.GetDeviceState().IsInPath())
            {
                // Closing all figures first makes open outlines fill as closed shapes.
                path.CloseAllFigures();
                if (this.GetDeviceState().GetBrush() != null)
                {
                    // The path takes the state's fill mode at fill time, not the mode it was built
                    // with.
                    path.FillMode = this.GetDeviceState().GetFillMode();
                    RectangleF bounds = path.GetBounds(this.GetGraphics().Transform);
                    bool empty = false;
                    // Written as !(> 0), so a NaN width or height counts as empty, as do zero and
                    // negative sizes.
                    if (!(bounds.Height > 0f) || !(bounds.Width > 0f))
                        empty = true;
                    // Two points or fewer cannot enclose an area, for example a path holding a
                    // single line.
                    if (path.PointCount <= 2)
                        empty = true;

                    bool hidden = false;
                    if (renderContext.GetHiddenAreas().Count() > 0)
                        hidden = renderContext.GetHiddenAreas().Covers(bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);

                    if (!hidden && !empty)
                    {
                        if (isActive)
                        {
                            RectangleF pathBounds = path.GetBounds(this.GetGraphics().Transform);
                            LayoutSegment[] segments = renderContext.GetLayoutLines().FindSegments(renderContext.GetOffsetY() + pathBounds.Y, renderContext.GetPageInfo().PageIndex, pathBounds.Height);
                            this.SetLayoutSegments(segments);
                        }
                        if (renderContext.GetPageBoxes().Count() > 0)
                        {
                            PageBox[] boxes = renderContext.GetPageBoxes().Find(renderContext.GetPageInfo().PageIndex, bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                            this.SetPageBoxes(boxes);
                        }
                        if (renderContext.GetPageFrames().Count() > 0)
                        {
                            PageFrame[] frames = renderContext.GetPageFrames().Find(renderContext.GetPageInfo().PageIndex, bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                            this.SetPageFrames(frames);
                        }

                        // CanFill is tested after the lookups are set, so without it the lookups
                        // are still set and cleared but nothing is filled.
                        if (renderContext.CanFill())
                            this.GetCanvas().FillPath(this.GetDeviceState().GetBrush(), path);

                        if (isActive)
                            this.SetLayoutSegments(null);
                        this.SetPageBoxes(null);
                        this.SetPageFrames(null);
                    }
                }
            }

            // GDI approach
            GdiNative.FillPath(this.GetDeviceState().GetHdc());
            // The GDI fill runs in every case and the path is cleared after it, so each built path
            // serves at most one fill record, even when the managed fill was skipped.
            this.GetDeviceState().SetPath(null);
        }
    }
}
