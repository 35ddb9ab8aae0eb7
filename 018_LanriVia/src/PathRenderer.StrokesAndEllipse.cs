/*
 * Replays recorded drawing commands for world transforms, pens, angle arcs, ellipses and the page
 * background onto a drawing target. Each handler reads a fixed-layout record from an unmanaged
 * pointer with ReadRecord and works against the current graphics state: its device context, object
 * table, pen, brush and path. Geometry is mapped into target space with TransformRect and
 * TransformPoint. Shapes drawn while a path is open are only added to that path. Shapes drawn
 * outside a path are skipped if they meet a region in the render context; otherwise they are
 * tagged with the layout segments, page boxes and frames under their bounds during the draw call,
 * and those tags are cleared afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class PathRenderer : IPathRenderer
    {
        /// <summary>
        /// Applies a world transform record to the device context.
        /// </summary>
        private void ApplyWorldTransform(nint recordPtr)
        {
            // SetAdvancedGraphicsMode runs before SetWorldTransform because GDI rejects world
            // transforms unless the device context is in advanced graphics mode; a false result is
            // handed to CheckResult.
            Type type = typeof(WorldTransformInfo);
            WorldTransformInfo transformInfo = (WorldTransformInfo)ReadRecord(recordPtr, type);
            SetAdvancedGraphicsMode();
            bool value = GdiNative.SetWorldTransform(CurrentState().Hdc(), ref transformInfo.Transform);
            IPathRenderer.CheckResult(value);
        }

        /// <summary>
        /// Creates a pen with color, width and dash style and stores it in the object table.
        /// </summary>
        private void DrawStroke(nint recordPtr)
        {
            Type type = typeof(PenData);
            PenData penData = (PenData)ReadRecord(recordPtr, type);
            // The color is a Win32 COLORREF laid out as 0x00BBGGRR, so FromWin32 reads 0x000000FF
            // as pure red.
            int val = penData.LogPen.Color;
            Color color = ColorTranslator.FromWin32(val);
            Pen pen = new Pen(color);
            Point point = PointRecord.ToPoint(penData.LogPen.Width);
            // An empty width point falls back to a one-unit pen; otherwise only the X component
            // sets the width, through ToPenWidth.
            if (!point.IsEmpty)
            {
                pen.Width = ToPenWidth(point.X);
            }
            else
            {
                pen.Width = 1f;
            }
            // The null style leaves the pen at its default solid dash; any other value is cast
            // straight to DashStyle, so this relies on the record's numbering matching
            // DashStyle's.
            DashStyleFlags penStyle = (DashStyleFlags)(int)penData.LogPen.Style;
            if (penStyle != DashStyleFlags.Null)
            {
                DashStyle dashStyle = (DashStyle)(int)penData.LogPen.Style;
                pen.DashStyle = dashStyle;
            }
            // The pen is stored at the record's own slot in the object table, so a later record
            // can select it by that index.
            int index = penData.Index;
            CurrentState().ObjectTable().Set(pen, index);
        }

        /// <summary>
        /// Draws an angle arc with the line leading to it, or adds both to the current path.
        /// </summary>
        private void DrawPathSegments(nint recordPtr)
        {
            Type type = typeof(ArcData);
            ArcData arc = (ArcData)ReadRecord(recordPtr, type);
            // The bounding square is centered on the arc's center with side twice the radius:
            // center (100, 50) with radius 20 gives the rectangle (80, 30, 40, 40).
            int radius = arc.Radius;
            RectangleF bounds = RectangleF.Empty;
            bounds.X = (float)(arc.Center.X - radius);
            bounds.Y = (float)(arc.Center.Y - radius);
            bounds.Width = (float)(2 * radius);
            bounds.Height = (float)(2 * radius);
            // This is the current point before the arc, which is where the leading line starts.
            PointF startPoint = CurrentState().CurrentPoint();
            // A zero-sweep AngleArc on the real device context moves its current position to where
            // the arc begins, so the point read next is the end of the leading line.
            bool result = GdiNative.AngleArc(CurrentState().Hdc(), arc.Center.X, arc.Center.Y, arc.Radius, arc.StartAngle, 0f);
            IPathRenderer.CheckResult(result);
            PointF arcStart = CurrentState().CurrentPoint();
            // GDI measures arc angles counterclockwise, while the GDI+ arc calls below measure
            // them clockwise on a y-down surface, so both angles are negated.
            float startAngle = -arc.StartAngle;
            float sweepAngle = -arc.SweepAngle;
            // The rectangle and both points are mapped into target space only after the device
            // context has been queried in its own coordinates.
            bounds = TransformRect(bounds);
            startPoint = TransformPoint(startPoint);
            arcStart = TransformPoint(arcStart);

            // Inside an open path, the line and arc are only added to the path and nothing is
            // drawn; outside a path, they are drawn only when a current pen exists.
            if (CurrentState().InPath())
            {
                CurrentState().CurrentPath().AddLine(startPoint, arcStart);
                CurrentState().CurrentPath().AddArc(bounds, startAngle, sweepAngle);
            }
            else if (CurrentState().CurrentPen() != null)
            {
                PointF[] linePoints = new PointF[2];
                linePoints[0] = startPoint;
                linePoints[1] = arcStart;
                // The loop finds the box that encloses the two line ends. It starts from the
                // extreme float values, so the first point always sets all four edges.
                float minX = float.MaxValue;
                float maxX = float.MinValue;
                float minY = float.MaxValue;
                float maxY = float.MinValue;
                for (int i = 0; i < linePoints.Length; i++)
                {
                    PointF point = linePoints[i];
                    if (point.Y < minY)
                    {
                        minY = point.Y;
                    }
                    if (point.X < minX)
                    {
                        minX = point.X;
                    }
                    if (point.Y > maxY)
                    {
                        maxY = point.Y;
                    }
                    if (point.X > maxX)
                    {
                        maxX = point.X;
                    }
                }

                RectangleF lineBounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
                bool excluded = false;
                // Region checks use page coordinates, so OffsetY is added to every Y passed in; a
                // line that touches any region is not drawn.
                if (renderContext.Regions().Count() > 0)
                {
                    excluded = renderContext.Regions().Intersects(lineBounds.X, renderContext.OffsetY() + lineBounds.Y, lineBounds.Width, lineBounds.Height);
                }
                if (!excluded)
                {
                    // Segments are matched by vertical span only: the top of the two line ends and
                    // the gap between them.
                    if (isActive)
                    {
                        float top = Math.Min(startPoint.Y, arcStart.Y);
                        float height = Math.Abs(startPoint.Y - arcStart.Y);
                        LayoutSegment[] segments = renderContext.Segments().Find(renderContext.OffsetY() + top, renderContext.Page().Scale, height);
                        SetActiveSegments(segments);
                    }
                    if (renderContext.Boxes().Count() > 0)
                    {
                        PageBox[] boxes = renderContext.Boxes().Find(renderContext.Page().Scale, lineBounds.X, renderContext.OffsetY() + lineBounds.Y, lineBounds.Width, lineBounds.Height);
                        SetActiveSegments(boxes);
                    }
                    if (renderContext.Frames().Count() > 0)
                    {
                        PageFrame[] frames = renderContext.Frames().Find(renderContext.Page().Scale, lineBounds.X, renderContext.OffsetY() + lineBounds.Y, lineBounds.Width, lineBounds.Height);
                        SetActiveSegments(frames);
                    }
                    // The active segments, boxes and frames are set before the draw call and reset
                    // to null after it, so the tags apply to this line only.
                    Target().DrawLines(CurrentState().CurrentPen(), linePoints);
                    if (isActive)
                    {
                        SetActiveSegments((LayoutSegment[])null);
                    }
                    SetActiveSegments((PageBox[])null);
                    SetActiveSegments((PageFrame[])null);
                }

                // The arc is checked separately against its full bounding square, so the line can
                // be drawn while the arc is skipped, or the other way round.
                RectangleF arcBounds = bounds;
                excluded = false;
                if (renderContext.Regions().Count() > 0)
                {
                    excluded = renderContext.Regions().Intersects(arcBounds.X, renderContext.OffsetY() + arcBounds.Y, arcBounds.Width, arcBounds.Height);
                }
                if (!excluded)
                {
                    if (isActive)
                    {
                        RectangleF r = bounds;
                        LayoutSegment[] segments = renderContext.Segments().Find(renderContext.OffsetY() + r.Y, renderContext.Page().Scale, r.Height);
                        SetActiveSegments(segments);
                    }
                    if (renderContext.Boxes().Count() > 0)
                    {
                        PageBox[] boxes = renderContext.Boxes().Find(renderContext.Page().Scale, arcBounds.X, renderContext.OffsetY() + arcBounds.Y, arcBounds.Width, arcBounds.Height);
                        SetActiveSegments(boxes);
                    }
                    if (renderContext.Frames().Count() > 0)
                    {
                        PageFrame[] frames = renderContext.Frames().Find(renderContext.Page().Scale, arcBounds.X, renderContext.OffsetY() + arcBounds.Y, arcBounds.Width, arcBounds.Height);
                        SetActiveSegments(frames);
                    }
                    Target().DrawArc(CurrentState().CurrentPen(), bounds, startAngle, sweepAngle);
                    if (isActive)
                    {
                        SetActiveSegments((LayoutSegment[])null);
                    }
                    SetActiveSegments((PageBox[])null);
                    SetActiveSegments((PageFrame[])null);
                }
            }

            // The full-sweep AngleArc on the device context moves its current position to the
            // arc's end, so later records continue from there. It runs even when nothing was drawn
            // or the shape went into a path.
            GdiNative.AngleArc(CurrentState().Hdc(), arc.Center.X, arc.Center.Y, radius, arc.StartAngle, arc.SweepAngle);
        }

        /// <summary>
        /// Fills and draws an ellipse, or adds it to the current path.
        /// </summary>
        private void DrawEllipse(nint recordPtr)
        {
            Type type = typeof(BoxElement);
            BoxElement element = (BoxElement)ReadRecord(recordPtr, type);
            // The box is converted to a rectangle and mapped into target space once; the same
            // bounds serve the path, the region test and drawing.
            RectangleF bounds = TransformRect(BoundsCalculator.ToRectangle(element.Box));
            if (CurrentState().InPath())
            {
                CurrentState().CurrentPath().AddEllipse(bounds);
                return;
            }

            RectangleF rect = bounds;
            bool excluded = false;
            if (renderContext.Regions().Count() > 0)
            {
                excluded = renderContext.Regions().Intersects(rect.X, renderContext.OffsetY() + rect.Y, rect.Width, rect.Height);
            }
            // An ellipse whose bounds touch any region is dropped entirely, fill and outline both.
            if (excluded)
            {
                return;
            }

            if (isActive)
            {
                RectangleF r = bounds;
                LayoutSegment[] segments = renderContext.Segments().Find(renderContext.OffsetY() + r.Y, renderContext.Page().Scale, r.Height);
                SetActiveSegments(segments);
            }
            if (renderContext.Boxes().Count() > 0)
            {
                PageBox[] boxes = renderContext.Boxes().Find(renderContext.Page().Scale, rect.X, renderContext.OffsetY() + rect.Y, rect.Width, rect.Height);
                SetActiveSegments(boxes);
            }
            if (renderContext.Frames().Count() > 0)
            {
                PageFrame[] frames = renderContext.Frames().Find(renderContext.Page().Scale, rect.X, renderContext.OffsetY() + rect.Y, rect.Width, rect.Height);
                SetActiveSegments(frames);
            }
            // The fill runs only when a brush is selected and the render context fills shapes. It
            // runs before the outline, so the pen stays visible on top.
            if (CurrentState().CurrentBrush() != null && renderContext.FillsShapes())
            {
                Target().FillEllipse(CurrentState().CurrentBrush(), bounds);
            }
            if (CurrentState().CurrentPen() != null)
            {
                Target().DrawEllipse(CurrentState().CurrentPen(), bounds);
            }
            // Only the segment reset depends on isActive; boxes and frames are always reset to
            // null, even when none were set.
            if (isActive)
            {
                SetActiveSegments((LayoutSegment[])null);
            }
            SetActiveSegments((PageBox[])null);
            SetActiveSegments((PageFrame[])null);
        }

        private void FillBackground()
        {
            // With no render context, a background is assumed to be wanted.
            bool hasBackground = renderContext != null ? renderContext.HasBackground() : true;
            if (!hasBackground)
            {
                return;
            }

            RectangleF rectangleF = RectangleF.Empty;
            bool hasArea = false;
            // When not active, the area is the page size from the settings of the target's
            // converter, which is available only when the target is an ElementPainter. When
            // active, the render context's page size is used. Either way the rectangle starts at
            // the origin.
            if (!isActive)
            {
                ElementPainter painter = Target() as ElementPainter;
                DocumentSettings settings = null;
                if (painter != null)
                {
                    settings = painter.Converter().Settings();
                }
                if (settings != null)
                {
                    SizeF pageSize = settings.PageSize();
                    float width = pageSize.Width;
                    SizeF pageSize2 = settings.PageSize();
                    rectangleF = new RectangleF(0f, 0f, width, pageSize2.Height);
                    hasArea = true;
                }
            }
            else if (renderContext.Page() != null)
            {
                rectangleF = new RectangleF(0f, 0f, (float)renderContext.Page().Size.Width, (float)renderContext.Page().Size.Height);
                hasArea = true;
            }

            // With no known page size, nothing is painted.
            if (!hasArea)
            {
                return;
            }

            if (isActive)
            {
                LayoutSegment[] segments = renderContext.Segments().Find(renderContext.OffsetY() + rectangleF.Y, renderContext.Page().Scale, rectangleF.Height);
                SetActiveSegments(segments);
            }
            if (renderContext != null && renderContext.Boxes().Count() > 0)
            {
                PageBox[] boxes = renderContext.Boxes().Find(renderContext.Page().Scale, rectangleF.X, renderContext.OffsetY() + rectangleF.Y, rectangleF.Width, rectangleF.Height);
                SetActiveSegments(boxes);
            }
            if (renderContext != null && renderContext.Frames().Count() > 0)
            {
                PageFrame[] frames = renderContext.Frames().Find(renderContext.Page().Scale, rectangleF.X, renderContext.OffsetY() + rectangleF.Y, rectangleF.Width, rectangleF.Height);
                SetActiveSegments(frames);
            }

            // The brush is created here and disposed in the finally block, so it is released even
            // if FillRectangles throws.
            SolidBrush brush = new SolidBrush(Color.White);
            try
            {
                IDrawable target = Target();
                SolidBrush fillBrush = brush;
                RectangleF[] rects = new RectangleF[1];
                rects[0] = rectangleF;
                target.FillRectangles(fillBrush, rects);
            }
            finally
            {
                brush.Dispose();
            }

            // These resets match the tags set before the fill, so later drawing is not attributed
            // to the background.
            if (isActive)
            {
                SetActiveSegments((LayoutSegment[])null);
            }
            SetActiveSegments((PageBox[])null);
            SetActiveSegments((PageFrame[])null);
        }
    }
}
