/*
 * Replays the metafile's arc, arc-to, close-figure and fill-path records onto the page canvas.
 * Each handler converts the record's logical coordinates to device coordinates. While the cache is
 * recording a path, shapes are added to that path. Otherwise they are stroked or filled at once.
 * Every direct draw follows the same order: skip it if the bounds hit an excluded area, push the
 * clip regions, band runs and decoration runs that overlap, draw, then reset all three with null
 * arrays. Each handler also repeats the record on the cache's native device context so that GDI's
 * path state stays in step.
 */
using System;
using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// Replays the arc, figure and fill records of a metafile
    /// </summary>
    internal partial class ElementRenderer : CanvasBase
    {
        #region Processing Path Members

        /// <summary>
        /// When arcTo is true, a straight segment from the current position to the arc's start is
        /// drawn or added before the arc itself.
        /// </summary>
        private void DrawShape(IntPtr record, bool arcTo)
        {
            ShapeData shape = (ShapeData)ReadStructure(record, typeof(ShapeData));
            // The bounding box is converted before the center is taken, so both angles below are
            // measured in device space.
            RectangleF bounds = LogicalToDeviceRectangle(FontBounds.ToRectangleF(shape.Bounds));
            float centerX = (bounds.Left + bounds.Right) / 2f;
            float centerY = (bounds.Top + bounds.Bottom) / 2f;
            PointF startPoint = LogicalToDevicePoint(NativePoint.ToPointF(shape.Start));
            PointF endPoint = LogicalToDevicePoint(NativePoint.ToPointF(shape.End));
            float startAngle = ComputeAngleDegrees(centerX, centerY, startPoint.X, startPoint.Y);
            float sweepAngle = ComputeAngleDegrees(centerX, centerY, endPoint.X, endPoint.Y);
            // The sweep is the end angle minus the start angle, pushed into the negative range.
            // For example, start 30 and end 120 give 90, which becomes -270, while start 30 and
            // end 10 give -20, which stays as it is. Equal angles give -360, a full ellipse.
            sweepAngle -= startAngle;
            if (!(sweepAngle < 0f))
                sweepAngle -= 360f;

            PointF lineStart = PointF.Empty;
            PointF lineEnd = PointF.Empty;
            if (arcTo)
            {
                // The connecting segment runs from the cache's current position to the arc's start
                // point, which ArcToPoint derives from the logical bounds and start radial before
                // it is converted.
                lineStart = LogicalToDevicePoint(GetCache().CurrentPosition());
                lineEnd = ArcToPoint(FontBounds.ToRectangle(shape.Bounds), NativePoint.ToPoint(shape.Start));
                lineEnd = LogicalToDevicePoint(lineEnd);
            }

            // While a path is being recorded, nothing is drawn here and only the path grows. The
            // arc is drawn only when no path is open and a pen is selected.
            if (GetCache().HasPath())
            {
                // add the line and the arc to the current path
                if (arcTo)
                    GetCache().ClipPath().AddLine(lineStart, lineEnd);
                GetCache().ClipPath().AddArc(bounds, startAngle, sweepAngle);
            }
            else if (GetCache().StrokePen() != null)
            {
                if (arcTo)
                {
                    // draw the line from the current position to the arc start
                    PointF[] linePoints = new PointF[] { lineStart, lineEnd };
                    // These track the bounding box of the two segment end points, which is used
                    // for the exclusion and overlap lookups.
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
                    bool lineExcluded = false;
                    if (renderContext.ExcludedAreas().Count() > 0)
                        lineExcluded = renderContext.ExcludedAreas().Intersects(lineBounds.X, renderContext.PageOffsetY() + lineBounds.Y, lineBounds.Width, lineBounds.Height);

                    if (!lineExcluded)
                    {
                        if (clipEnabled)
                        {
                            float lineTop = Math.Min(lineStart.Y, lineEnd.Y);
                            float lineHeight = Math.Abs(lineStart.Y - lineEnd.Y);
                            // Clip regions are looked up by vertical band only, using the
                            // segment's top and height on the current page.
                            RenderElements(renderContext.ClipRegions().FindInBand(renderContext.PageOffsetY() + lineTop, renderContext.CurrentPage().Index, lineHeight));
                        }
                        if (renderContext.BandRuns().Count() > 0)
                            RenderElements(renderContext.BandRuns().FindInRectangle(renderContext.CurrentPage().Index, lineBounds.X, renderContext.PageOffsetY() + lineBounds.Y, lineBounds.Width, lineBounds.Height));
                        if (renderContext.DecorationRuns().Count() > 0)
                            RenderElements(renderContext.DecorationRuns().FindInRectangle(renderContext.CurrentPage().Index, lineBounds.X, renderContext.PageOffsetY() + lineBounds.Y, lineBounds.Width, lineBounds.Height));

                        GetCanvas().DrawLines(GetCache().StrokePen(), linePoints);

                        // Passing null arrays resets the elements pushed above. Band and
                        // decoration runs are reset even when none were pushed.
                        if (clipEnabled)
                            RenderElements((ClipRegion[])null);
                        RenderElements((BandRun[])null);
                        RenderElements((DecorationRun[])null);
                    }
                }

                // draw the arc
                RectangleF arcBounds = bounds;
                bool arcExcluded = false;
                if (renderContext.ExcludedAreas().Count() > 0)
                    arcExcluded = renderContext.ExcludedAreas().Intersects(arcBounds.X, renderContext.PageOffsetY() + arcBounds.Y, arcBounds.Width, arcBounds.Height);

                if (!arcExcluded)
                {
                    if (clipEnabled)
                        RenderElements(renderContext.ClipRegions().FindInBand(renderContext.PageOffsetY() + bounds.Y, renderContext.CurrentPage().Index, bounds.Height));
                    if (renderContext.BandRuns().Count() > 0)
                        RenderElements(renderContext.BandRuns().FindInRectangle(renderContext.CurrentPage().Index, arcBounds.X, renderContext.PageOffsetY() + arcBounds.Y, arcBounds.Width, arcBounds.Height));
                    if (renderContext.DecorationRuns().Count() > 0)
                        RenderElements(renderContext.DecorationRuns().FindInRectangle(renderContext.CurrentPage().Index, arcBounds.X, renderContext.PageOffsetY() + arcBounds.Y, arcBounds.Width, arcBounds.Height));

                    GetCanvas().DrawArc(GetCache().StrokePen(), bounds, startAngle, sweepAngle);

                    if (clipEnabled)
                        RenderElements((ClipRegion[])null);
                    RenderElements((BandRun[])null);
                    RenderElements((DecorationRun[])null);
                }
            }

            // The native call uses the raw logical coordinates from the record and runs whether or
            // not anything was drawn above.
            Point nativeStart = NativePoint.ToPoint(shape.Start);
            Point nativeEnd = NativePoint.ToPoint(shape.End);
            if (arcTo)
                GdiNative.ArcTo(GetCache().Hdc(), shape.Bounds.Left, shape.Bounds.Top, shape.Bounds.Right, shape.Bounds.Bottom, nativeStart.X, nativeStart.Y, nativeEnd.X, nativeEnd.Y);
            else
                GdiNative.Arc(GetCache().Hdc(), shape.Bounds.Left, shape.Bounds.Top, shape.Bounds.Right, shape.Bounds.Bottom, nativeStart.X, nativeStart.Y, nativeEnd.X, nativeEnd.Y);
        }

        private void FinishPath(IntPtr record)
        {
            // A figure is closed only while a path is being recorded. Otherwise the record has no
            // effect.
            if (GetCache().HasPath())
            {
                GetCache().ClipPath().CloseFigure();
                GdiNative.CloseFigure(GetCache().Hdc());
            }
        }

        private void FillShape(IntPtr record)
        {
            ReadStructure(record, typeof(PaintDevice));

            // A fill happens only when a path exists and its recording has ended. Every open
            // figure is closed first, so the fill covers each subpath.
            if (GetCache().ClipPath() != null && !GetCache().HasPath())
            {
                GetCache().ClipPath().CloseAllFigures();
                if (GetCache().FillBrush() != null)
                {
                    // The path's fill mode comes from the cache's polygon fill mode, which decides
                    // how overlapping subpaths are filled.
                    GetCache().ClipPath().FillMode = GetCache().PolyFillMode();
                    // The bounds are measured through the current graphics transform, so they are
                    // in page space.
                    RectangleF pathBounds = GetCache().ClipPath().GetBounds(GetGraphics().Transform);
                    bool isEmpty = false;
                    // A path with zero width or height, or with two points or fewer, covers no
                    // area, so nothing is filled. A single line segment is one such case.
                    if (!(pathBounds.Height > 0f) || !(pathBounds.Width > 0f))
                        isEmpty = true;
                    if (GetCache().ClipPath().PointCount <= 2)
                        isEmpty = true;

                    bool excluded = false;
                    if (renderContext.ExcludedAreas().Count() > 0)
                        excluded = renderContext.ExcludedAreas().Intersects(pathBounds.X, renderContext.PageOffsetY() + pathBounds.Y, pathBounds.Width, pathBounds.Height);

                    if (!excluded && !isEmpty)
                    {
                        // The clip band lookup measures the same transformed bounds again and uses
                        // their top and height on the current page.
                        if (clipEnabled)
                        {
                            RectangleF clipBounds = GetCache().ClipPath().GetBounds(GetGraphics().Transform);
                            RenderElements(renderContext.ClipRegions().FindInBand(renderContext.PageOffsetY() + clipBounds.Y, renderContext.CurrentPage().Index, clipBounds.Height));
                        }
                        if (renderContext.BandRuns().Count() > 0)
                            RenderElements(renderContext.BandRuns().FindInRectangle(renderContext.CurrentPage().Index, pathBounds.X, renderContext.PageOffsetY() + pathBounds.Y, pathBounds.Width, pathBounds.Height));
                        if (renderContext.DecorationRuns().Count() > 0)
                            RenderElements(renderContext.DecorationRuns().FindInRectangle(renderContext.CurrentPage().Index, pathBounds.X, renderContext.PageOffsetY() + pathBounds.Y, pathBounds.Width, pathBounds.Height));

                        // fill the path
                        if (renderContext.FillsEnabled())
                            GetCanvas().FillPath(GetCache().FillBrush(), GetCache().ClipPath());

                        // As in the other handlers, the clip regions and runs that were pushed are
                        // reset once the fill has been done.
                        if (clipEnabled)
                            RenderElements((ClipRegion[])null);
                        RenderElements((BandRun[])null);
                        RenderElements((DecorationRun[])null);
                    }
                }
            }

            // The native fill and the clearing of the cached path always run. Because the path is
            // cleared, a later fill record with no new path fails the null check above and draws
            // nothing.
            GdiNative.FillPath(GetCache().Hdc());
            GetCache().SetClipPath(null);
        }

        #endregion
    }
}
