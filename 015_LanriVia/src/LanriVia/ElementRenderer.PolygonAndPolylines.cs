/*
 * Replays polygon and polyline records onto the page canvas. Each method copies the record's
 * fields from a native pointer into a structure and converts its points to PointF. All three
 * methods follow one sequence. While a path is being recorded, the points are only appended to the
 * cache's current path. Otherwise the shape's bounds are tested against excluded areas, matching
 * clip regions, bands and decorations are passed to RenderElements, the shape is drawn, and
 * RenderElements is called again with null arrays. The cache supplies path state, pen, brush and
 * fill mode, while renderContext supplies page index, vertical offset and the lookup collections.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{

    /// <summary>
    /// This class renders the polygons and lines of a metafile to the page canvas
    /// </summary>
    internal partial class ElementRenderer : CanvasBase
    {

        #region Private methods

        // render a filled and outlined polygon
        private void RenderPolygon(IntPtr recordData)
        {
            // The record's fields are copied into a BezierSegment value, and the result of
            // CopyStructureFields is cast back to that structure.
            BezierSegment segment = default(BezierSegment);
            segment = (BezierSegment)CopyStructureFields(recordData, segment);
            // get the points
            PointF[] points = NativePointsToPointF(segment.Points);
            // Any exception from here on ends the method silently, so this record is skipped and
            // the caller continues.
            GraphicsPath path = null;
            try
            {
                // inside a path bracket the polygon is only added to the current path
                if (GetCache().IsRecordingPath())
                {
                    // No drawing and no exclusion test happen on this branch; the polygon only
                    // joins the path being built.
                    GetCache().CurrentPath().AddPolygon(points);
                    return;
                }

                // The path uses the cache's current fill mode, which decides how FillPath treats
                // self-intersecting polygons.
                path = new GraphicsPath(GetCache().GetFillMode());
                path.AddPolygon(points);
                // Bounds are taken through the graphics transform, so they are in transformed
                // space; for example, points (0,0),(10,0),(10,5) under a scale of 2 give bounds
                // 0,0 with size 20 by 10.
                RectangleF bounds = path.GetBounds(GetGraphics().Transform);
                bool isExcluded = false;
                if (renderContext.ExcludedAreas().Count() > 0)
                    isExcluded = renderContext.ExcludedAreas().Intersects(bounds.X, renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                if (isExcluded)
                {
                    // The path was created above and is handed to no one, so it is disposed on
                    // this early return.
                    path.Dispose();
                    return;
                }

                if (clipEnabled)
                {
                    RectangleF clipBounds = path.GetBounds(GetGraphics().Transform);
                    // Clip regions are looked up by vertical span only, as top, page index and
                    // height, with no X range, unlike bands and decorations.
                    ClipRegion[] clipRegions = renderContext.ClipRegions().Find(renderContext.OffsetY() + clipBounds.Y, renderContext.CurrentPage().Index, clipBounds.Height);
                    RenderElements(clipRegions);
                }
                if (renderContext.Bands().Count() > 0)
                {
                    // Bands and decorations take the page index first, then the full rectangle
                    // with the shifted Y.
                    BandRun[] bandRuns = renderContext.Bands().Find(renderContext.CurrentPage().Index, bounds.X, renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                    RenderElements(bandRuns);
                }
                if (renderContext.Decorations().Count() > 0)
                {
                    DecorationRun[] decorationRuns = renderContext.Decorations().Find(renderContext.CurrentPage().Index, bounds.X, renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                    RenderElements(decorationRuns);
                }

                // Fill and outline are independent: a null brush or disabled filling leaves just
                // the outline, and a null pen leaves just the fill.
                if (GetCache().CurrentBrush() != null && renderContext.FillEnabled())
                    GetCanvas().FillPath(GetCache().CurrentBrush(), path);
                if (GetCache().CurrentPen() != null)
                    GetCanvas().DrawPath(GetCache().CurrentPen(), path);

                // These null calls mirror the ones before drawing. The clip call is made only when
                // clipEnabled, while the band and decoration calls run even when no lookup was
                // done.
                if (clipEnabled)
                    RenderElements((ClipRegion[])null);
                RenderElements((BandRun[])null);
                RenderElements((DecorationRun[])null);
                path.Dispose();
            }
            catch
            {
                if (path != null)
                    path.Dispose();
                return;
            }
        }

        // render a polyline given by native points
        private void RenderLines(IntPtr recordData)
        {
            // The record layout is the same as for polygons; only the use of the points differs.
            BezierSegment segment = default(BezierSegment);
            segment = (BezierSegment)CopyStructureFields(recordData, segment);
            // get the points
            PointF[] points = NativePointsToPointF(segment.Points);

            // inside a path bracket the lines are only added to the current path
            if (GetCache().IsRecordingPath())
            {
                GetCache().CurrentPath().AddLines(points);
                return;
            }
            // Without a pen a polyline has nothing to draw, so the method returns before any
            // bounds or region lookups.
            if (GetCache().CurrentPen() == null)
                return;

            // The minimum and maximum on each axis over all points give the bounding box. For
            // example, points (10,20),(40,5),(25,60) give minX 10, maxX 40, minY 5 and maxY 60, so
            // bounds are 10,5 with size 30 by 55. These stay in record coordinates; no graphics
            // transform is applied as it is for polygons.
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            foreach (PointF point in points)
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
            bool isExcluded = false;
            if (renderContext.ExcludedAreas().Count() > 0)
                isExcluded = renderContext.ExcludedAreas().Intersects(bounds.X, renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
            if (isExcluded)
                return;

            if (clipEnabled)
            {
                // The vertical span is rescanned from the points; in the example above, topY 5 and
                // bottomY 60 give height 55, equal to bounds.Height.
                float topY = float.MaxValue;
                float bottomY = float.MinValue;
                foreach (PointF point in points)
                {
                    if (point.Y < topY)
                        topY = point.Y;
                    if (point.Y > bottomY)
                        bottomY = point.Y;
                }
                float height = bottomY - topY;
                ClipRegion[] clipRegions = renderContext.ClipRegions().Find(renderContext.OffsetY() + topY, renderContext.CurrentPage().Index, height);
                RenderElements(clipRegions);
            }
            if (renderContext.Bands().Count() > 0)
            {
                BandRun[] bandRuns = renderContext.Bands().Find(renderContext.CurrentPage().Index, bounds.X, renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                RenderElements(bandRuns);
            }
            if (renderContext.Decorations().Count() > 0)
            {
                DecorationRun[] decorationRuns = renderContext.Decorations().Find(renderContext.CurrentPage().Index, bounds.X, renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                RenderElements(decorationRuns);
            }

            // DrawLines joins consecutive points and does not close the figure back to the first
            // point, unlike the polygon path.
            GetCanvas().DrawLines(GetCache().CurrentPen(), points);

            // These calls are paired with the region calls made before drawing, with the clip call
            // again gated by clipEnabled.
            if (clipEnabled)
                RenderElements((ClipRegion[])null);
            RenderElements((BandRun[])null);
            RenderElements((DecorationRun[])null);
        }

        // render a polyline given by floating point coordinates
        private void RenderLinesAlternate(IntPtr recordData)
        {
            // The record is read as a FlattenedSegment whose points are floating point
            // coordinates, converted by FloatPointsToPointF. After the conversion every step
            // matches RenderLines.
            FlattenedSegment segment = default(FlattenedSegment);
            segment = (FlattenedSegment)CopyStructureFields(recordData, segment);
            // get the points
            PointF[] points = FloatPointsToPointF(segment.Points);

            // inside a path bracket the lines are only added to the current path
            if (GetCache().IsRecordingPath())
            {
                GetCache().CurrentPath().AddLines(points);
                return;
            }
            if (GetCache().CurrentPen() == null)
                return;

            // The bounding box comes from the same min and max scan as in RenderLines, and it is
            // also in record coordinates.
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            foreach (PointF point in points)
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
            bool isExcluded = false;
            if (renderContext.ExcludedAreas().Count() > 0)
                isExcluded = renderContext.ExcludedAreas().Intersects(bounds.X, renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
            if (isExcluded)
                return;

            if (clipEnabled)
            {
                float topY = float.MaxValue;
                float bottomY = float.MinValue;
                foreach (PointF point in points)
                {
                    if (point.Y < topY)
                        topY = point.Y;
                    if (point.Y > bottomY)
                        bottomY = point.Y;
                }
                float height = bottomY - topY;
                // As for native polylines, the clip lookup uses the shifted top, the page index
                // and the vertical height only.
                ClipRegion[] clipRegions = renderContext.ClipRegions().Find(renderContext.OffsetY() + topY, renderContext.CurrentPage().Index, height);
                RenderElements(clipRegions);
            }
            if (renderContext.Bands().Count() > 0)
            {
                BandRun[] bandRuns = renderContext.Bands().Find(renderContext.CurrentPage().Index, bounds.X, renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                RenderElements(bandRuns);
            }
            if (renderContext.Decorations().Count() > 0)
            {
                DecorationRun[] decorationRuns = renderContext.Decorations().Find(renderContext.CurrentPage().Index, bounds.X, renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                RenderElements(decorationRuns);
            }

            // Drawing uses the current pen, which the earlier check guarantees is not null at this
            // point.
            GetCanvas().DrawLines(GetCache().CurrentPen(), points);

            // The clip, band and decoration null calls follow the drawing, as in the other two
            // methods.
            if (clipEnabled)
                RenderElements((ClipRegion[])null);
            RenderElements((BandRun[])null);
            RenderElements((DecorationRun[])null);
        }
        #endregion
    }
}
