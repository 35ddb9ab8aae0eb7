using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class PathRenderer : GraphicsCallbackBase
    {
        private void RenderPolylinePoints(IntPtr record)
        {
            BezierSegment segment = default(BezierSegment);
            segment = (BezierSegment)ReadStructureFields(record, segment);
            PointF[] points = ConvertNativePointArray(segment.Points);
            PointF[] devicePoints = PrependCurrentPoint(points);
            GdiNative.PolylineTo(State().Hdc(), segment.Points, segment.Count);

            if (State().HasClipPath())
            {
                State().ClipPath().AddLines(devicePoints);
                return;
            }

            if (State().StrokePen() == null)
                return;

            float minX = float.MaxValue;
            float maxX = 0f;
            float minY = float.MaxValue;
            float maxY = 0f;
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

            if (renderContext.ExcludedAreas().Count() > 0)
                excluded = renderContext.ExcludedAreas().Intersects(bounds.X, renderContext.PageOffsetY() + bounds.Y, bounds.Width, bounds.Height);

            if (excluded)
                return;

            if (clipEnabled)
            {
                float top = float.MaxValue;
                float bottom = 0f;
                foreach (PointF point in devicePoints)
                {
                    if (point.Y < top)
                        top = point.Y;

                    if (point.Y > bottom)
                        bottom = point.Y;
                }

                float height = bottom - top;
                TextFragment[] fragments = renderContext.TextFragments().FindInRange(renderContext.PageOffsetY() + top, renderContext.PageLayout().CurrentPage, height);
                DrawLineSegments(fragments);
            }

            if (renderContext.Cells().Count() > 0)
            {
                TableCell[] cells = renderContext.Cells().FindIntersecting(renderContext.PageLayout().CurrentPage, bounds.X, renderContext.PageOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                DrawCurveSegments(cells);
            }

            if (renderContext.Columns().Count() > 0)
            {
                TableColumn[] columns = renderContext.Columns().FindIntersecting(renderContext.PageLayout().CurrentPage, bounds.X, renderContext.PageOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                DrawFillSegments(columns);
            }

            Canvas().DrawLines(State().StrokePen(), devicePoints);

            if (clipEnabled)
                DrawLineSegments((TextFragment[])null);

            DrawCurveSegments((TableCell[])null);
            DrawFillSegments((TableColumn[])null);
        }

        private void RenderPolylineBounds(IntPtr record)
        {
            FlatBezierSegment segment = default(FlatBezierSegment);
            segment = (FlatBezierSegment)ReadStructureFields(record, segment);
            PointF[] points = ConvertPointFArray(segment.Points);
            PointF[] devicePoints = PrependCurrentPoint(points);
            DevicePoint[] nativePoints = ToNativePointArray(segment.Points);
            GdiNative.PolylineTo(State().Hdc(), nativePoints, segment.Count);

            if (State().HasClipPath())
            {
                State().ClipPath().AddLines(devicePoints);
                return;
            }

            if (State().StrokePen() == null)
                return;

            float minX = float.MaxValue;
            float maxX = 0f;
            float minY = float.MaxValue;
            float maxY = 0f;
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

            if (renderContext.ExcludedAreas().Count() > 0)
                excluded = renderContext.ExcludedAreas().Intersects(bounds.X, renderContext.PageOffsetY() + bounds.Y, bounds.Width, bounds.Height);

            if (excluded)
                return;

            if (clipEnabled)
            {
                float top = float.MaxValue;
                float bottom = 0f;
                foreach (PointF point in devicePoints)
                {
                    if (point.Y < top)
                        top = point.Y;

                    if (point.Y > bottom)
                        bottom = point.Y;
                }

                float height = bottom - top;
                TextFragment[] fragments = renderContext.TextFragments().FindInRange(renderContext.PageOffsetY() + top, renderContext.PageLayout().CurrentPage, height);
                DrawLineSegments(fragments);
            }

            if (renderContext.Cells().Count() > 0)
            {
                TableCell[] cells = renderContext.Cells().FindIntersecting(renderContext.PageLayout().CurrentPage, bounds.X, renderContext.PageOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                DrawCurveSegments(cells);
            }

            if (renderContext.Columns().Count() > 0)
            {
                TableColumn[] columns = renderContext.Columns().FindIntersecting(renderContext.PageLayout().CurrentPage, bounds.X, renderContext.PageOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                DrawFillSegments(columns);
            }

            Canvas().DrawLines(State().StrokePen(), devicePoints);

            if (clipEnabled)
                DrawLineSegments((TextFragment[])null);

            DrawCurveSegments((TableCell[])null);
            DrawFillSegments((TableColumn[])null);
        }

        private void ReadPathData2(byte[] data, bool compressed)
        {
            if (data == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

            int offset = 0;
            int intSize = GraphicsCallbackBase.IntSize;
            ReadNativeRect(data, ref offset);
            int polygonCount = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int pointCount = BitConverter.ToInt32(data, offset);
            offset += intSize;

            int[] polygonPointCounts = ReadIntArray(data, polygonCount, ref offset);
            Point[] points = ReadPointArray(data, pointCount, ref offset, compressed);

            int start = 0;
            GraphicsPath path = new GraphicsPath(State().GetPolyFillMode());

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

                if (State().StrokePen() != null)
                {
                    path.AddLines(polygon);
                    path.CloseFigure();
                }
            }

            if (State().HasClipPath())
            {
                State().ClipPath().AddPath(path, false);
                return;
            }

            if (State().StrokePen() == null)
                return;

            RectangleF bounds = path.GetBounds(GetGraphics().Transform);
            bool excluded = false;

            if (renderContext.ExcludedAreas().Count() > 0)
                excluded = renderContext.ExcludedAreas().Intersects(bounds.X, renderContext.PageOffsetY() + bounds.Y, bounds.Width, bounds.Height);

            if (excluded)
            {
                path.Dispose();
                return;
            }

            if (clipEnabled)
            {
                RectangleF pathBounds = path.GetBounds(GetGraphics().Transform);
                TextFragment[] fragments = renderContext.TextFragments().FindInRange(renderContext.PageOffsetY() + pathBounds.Y, renderContext.PageLayout().CurrentPage, pathBounds.Height);
                DrawLineSegments(fragments);
            }

            if (renderContext.Cells().Count() > 0)
            {
                TableCell[] cells = renderContext.Cells().FindIntersecting(renderContext.PageLayout().CurrentPage, bounds.X, renderContext.PageOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                DrawCurveSegments(cells);
            }

            if (renderContext.Columns().Count() > 0)
            {
                TableColumn[] columns = renderContext.Columns().FindIntersecting(renderContext.PageLayout().CurrentPage, bounds.X, renderContext.PageOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                DrawFillSegments(columns);
            }

            Canvas().DrawPath(State().StrokePen(), path);

            if (clipEnabled)
                DrawLineSegments((TextFragment[])null);

            DrawCurveSegments((TableCell[])null);
            DrawFillSegments((TableColumn[])null);

            path.Dispose();
        }

        private void RenderPlacement(IntPtr record)
        {
            Type placementType = typeof(ElementPlacement);
            ElementPlacement placement = (ElementPlacement)ReadStructure(record, placementType);
            float x = Context((float)placement.Position.X);
            float y = ScaleToDeviceY((float)placement.Position.Y);
            Canvas().MoveTo(x, y);
        }
    }
}
