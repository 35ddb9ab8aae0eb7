/*
 * Replays the polyline-to records, the multi-polyline records and the clip-offset record against
 * both the GDI device context and the managed canvas. The two polyline-to handlers send the
 * record's points to GdiNative.PolylineTo first. Then, inside a path bracket, they append lines to
 * CurrentState.ClipPath(). Otherwise, when a stroke pen is set, they compute bounds, skip any
 * shape that the margins hit test flags, emit overlay, watermark and border segments, stroke, and
 * finally reset those segment sets with null. ReadPathData2 follows the same paint sequence for a
 * GraphicsPath built from a parsed byte buffer. In each of them the emitters must run before the
 * paint call and the null resets after it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class PathRenderer : GraphicsCallbackBase
    {
        /// <summary>
        /// Handles the record that dispatch sends for EmfPolyLineTo and reads it as a
        /// BezierSegment. RenderPolylineBounds below repeats every step and differs only in how it
        /// reads and converts the record's points.
        /// </summary>
        private void RenderPolylinePoints(IntPtr record)
        {
            BezierSegment segment = default(BezierSegment);
            segment = (BezierSegment)ReadStructureFields(record, segment);
            PointF[] points = ConvertNativePointArray(segment.Points);
            // devicePoints, the result of PrependCurrentPoint, feeds the path, the bounds and the
            // stroke below, while the GDI call gets only the record's own points and count.
            PointF[] devicePoints = PrependCurrentPoint(points);
            // GDI is updated before either early return, so the device context's current position
            // moves on even when nothing is painted on the canvas.
            GdiNative.PolylineTo(CurrentState.Hdc(), segment.Points, segment.Count);

            // Inside a path bracket the lines are only added to the open path and nothing is
            // painted here, so no bounds or segment work runs.
            if (CurrentState.HasClipPath())
            {
                CurrentState.ClipPath().AddLines(devicePoints);
                return;
            }

            if (CurrentState.StrokePen() == null)
                return;

            // The extremes start at their opposites so that the first point sets all four. For
            // points (2,8) and (6,3) this gives X=2, Y=3, Width=4, Height=5.
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            foreach (PointF point in devicePoints)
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

            RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
            bool excluded = false;

            // The hit test gets the document Y, which is the page offset plus the local Y. A hit
            // returns before any segment is emitted, so no reset is needed on that exit.
            if (renderContext.GetMargins().Count() > 0)
                excluded = renderContext.GetMargins().HitTest(bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);

            if (excluded)
                return;

            // The overlay lookup uses only the vertical band. top and bottom end up equal to minY
            // and maxY, so with Y values 3 and 8 and an offset of 100 the search starts at 103 and
            // spans 5.
            if (clipEnabled)
            {
                float top = float.MaxValue;
                float bottom = float.MinValue;
                foreach (PointF point in devicePoints)
                {
                    if (point.Y < top)
                        top = point.Y;

                    if (point.Y > bottom)
                        bottom = point.Y;
                }

                float height = bottom - top;
                TextFragment[] fragments = renderContext.GetOverlay().Find(renderContext.GetVerticalOffset() + top, renderContext.GetCurrentPage(), height);
                DrawLineSegments(fragments);
            }

            // Watermark cells and border columns are filtered by the current page and by the full
            // rectangle shifted to document Y.
            if (renderContext.GetWatermark().Count > 0)
            {
                TableCell[] cells = renderContext.GetWatermark().Filter(renderContext.GetCurrentPage(), bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
                DrawCurveSegments(cells);
            }

            if (renderContext.GetBorder().Count > 0)
            {
                TableColumn[] columns = renderContext.GetBorder().Filter(renderContext.GetCurrentPage(), bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
                DrawFillSegments(columns);
            }

            Canvas.DrawPolyline(CurrentState.StrokePen(), devicePoints);

            // The overlay set is reset only when clipping is on, because only then was it emitted.
            // The other two sets are always reset, whether or not they were filled.
            if (clipEnabled)
                DrawLineSegments((TextFragment[])null);

            DrawCurveSegments((TableCell[])null);
            DrawFillSegments((TableColumn[])null);
        }

        /// <summary>
        /// Same steps as RenderPolylinePoints, but the record is read as a FlatBezierSegment. Its
        /// points go through ConvertPointFArray for the canvas and through ToNativePointArray to
        /// get a separate array for GDI.
        /// </summary>
        private void RenderPolylineBounds(IntPtr record)
        {
            FlatBezierSegment segment = default(FlatBezierSegment);
            segment = (FlatBezierSegment)ReadStructureFields(record, segment);
            PointF[] points = ConvertPointFArray(segment.Points);
            PointF[] devicePoints = PrependCurrentPoint(points);
            DevicePoint[] nativePoints = ToNativePointArray(segment.Points);
            // As in the method above, GDI gets the points before the path-bracket and pen checks.
            GdiNative.PolylineTo(CurrentState.Hdc(), nativePoints, segment.Count);

            if (CurrentState.HasClipPath())
            {
                CurrentState.ClipPath().AddLines(devicePoints);
                return;
            }

            if (CurrentState.StrokePen() == null)
                return;

            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            foreach (PointF point in devicePoints)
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

            RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
            bool excluded = false;

            if (renderContext.GetMargins().Count() > 0)
                excluded = renderContext.GetMargins().HitTest(bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);

            if (excluded)
                return;

            if (clipEnabled)
            {
                float top = float.MaxValue;
                float bottom = float.MinValue;
                foreach (PointF point in devicePoints)
                {
                    if (point.Y < top)
                        top = point.Y;

                    if (point.Y > bottom)
                        bottom = point.Y;
                }

                float height = bottom - top;
                TextFragment[] fragments = renderContext.GetOverlay().Find(renderContext.GetVerticalOffset() + top, renderContext.GetCurrentPage(), height);
                DrawLineSegments(fragments);
            }

            if (renderContext.GetWatermark().Count > 0)
            {
                TableCell[] cells = renderContext.GetWatermark().Filter(renderContext.GetCurrentPage(), bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
                DrawCurveSegments(cells);
            }

            if (renderContext.GetBorder().Count > 0)
            {
                TableColumn[] columns = renderContext.GetBorder().Filter(renderContext.GetCurrentPage(), bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
                DrawFillSegments(columns);
            }

            Canvas.DrawPolyline(CurrentState.StrokePen(), devicePoints);

            if (clipEnabled)
                DrawLineSegments((TextFragment[])null);

            DrawCurveSegments((TableCell[])null);
            DrawFillSegments((TableColumn[])null);
        }

        /// <summary>
        /// Parses a buffer made of a native rectangle, a polygon count, a total point count, one
        /// point count per polygon, and then all points in order. Each polygon becomes a closed
        /// figure of one GraphicsPath. The compressed flag is only passed on to ReadPointArray.
        /// </summary>
        private void ReadPathData2(byte[] data, bool compressed)
        {
            // A null buffer throws instead of returning.
            if (data == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

            int offset = 0;
            int intSize = GraphicsCallbackBase.IntSize;
            // ReadNativeRect moves offset past the leading rectangle, so the counts are read after
            // it.
            ReadNativeRect(data, ref offset);
            // Each count read moves offset on by IntSize.
            int polygonCount = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int pointCount = BitConverter.ToInt32(data, offset);
            offset += intSize;

            // The per-polygon counts have to be read before the points, because the points follow
            // them in the buffer.
            int[] polygonPointCounts = ReadIntArray(data, polygonCount, ref offset);
            Point[] points = ReadPointArray(data, pointCount, ref offset, compressed);

            // start walks the flat points array. With counts {3,2}, the first polygon takes points
            // 0 to 2 and the second takes points 3 and 4.
            int start = 0;
            // The path is built with the device context's current poly fill mode.
            GraphicsPath path = new GraphicsPath(CurrentState.GetPolyFillMode());

            for (int polygonIndex = 0; polygonIndex < polygonCount; polygonIndex++)
            {
                int count = polygonPointCounts[polygonIndex];
                PointF[] polygon = new PointF[count];

                int index = 0;
                int end = start + count;
                for (int pointIndex = start; pointIndex < end; pointIndex++)
                {
                    polygon[index] = points[pointIndex];
                    index++;
                }

                start += index;

                // Figures are added only when a stroke pen is set. Without one the path stays
                // empty, but start still advances.
                if (CurrentState.StrokePen() != null)
                {
                    path.AddLines(polygon);
                    path.CloseFigure();
                }
            }

            // Inside a path bracket the whole path is appended without joining the open figure,
            // because of the false argument, and nothing is painted.
            if (CurrentState.HasClipPath())
            {
                CurrentState.ClipPath().AddPath(path, false);
                return;
            }

            if (CurrentState.StrokePen() == null)
                return;

            // Bounds are taken through the current graphics transform before the margin test and
            // the segment filters use them.
            RectangleF bounds = path.GetBounds(GetGraphics().Transform);
            bool excluded = false;

            if (renderContext.GetMargins().Count() > 0)
                excluded = renderContext.GetMargins().HitTest(bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);

            // The path is disposed on this early exit as well as after painting.
            if (excluded)
            {
                path.Dispose();
                return;
            }

            if (clipEnabled)
            {
                // pathBounds is computed the same way as bounds, and only its Y and Height feed
                // the overlay lookup.
                RectangleF pathBounds = path.GetBounds(GetGraphics().Transform);
                TextFragment[] fragments = renderContext.GetOverlay().Find(renderContext.GetVerticalOffset() + pathBounds.Y, renderContext.GetCurrentPage(), pathBounds.Height);
                DrawLineSegments(fragments);
            }

            if (renderContext.GetWatermark().Count > 0)
            {
                TableCell[] cells = renderContext.GetWatermark().Filter(renderContext.GetCurrentPage(), bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
                DrawCurveSegments(cells);
            }

            if (renderContext.GetBorder().Count > 0)
            {
                TableColumn[] columns = renderContext.GetBorder().Filter(renderContext.GetCurrentPage(), bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
                DrawFillSegments(columns);
            }

            // One DrawPathOutline call strokes every closed figure in the path.
            Canvas.DrawPathOutline(CurrentState.StrokePen(), path);

            if (clipEnabled)
                DrawLineSegments((TextFragment[])null);

            DrawCurveSegments((TableCell[])null);
            DrawFillSegments((TableColumn[])null);

            path.Dispose();
        }

        /// <summary>
        /// Moves the canvas clip by the record's offset. X is mapped through Context and Y through
        /// ScaleToDeviceY before both go to TranslateClip.
        /// </summary>
        private void RenderPlacement(IntPtr record)
        {
            Type placementType = typeof(ElementPlacement);
            ElementPlacement placement = (ElementPlacement)ReadStructure(record, placementType);
            float x = Context((float)placement.Position.X);
            float y = ScaleToDeviceY((float)placement.Position.Y);
            Canvas.TranslateClip(x, y);
        }
    }
}
