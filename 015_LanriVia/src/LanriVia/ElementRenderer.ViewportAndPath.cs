/*
 * Each handler reads one fixed-layout record from an unmanaged buffer and either passes it to the
 * GDI device context held by the cache or draws it on the canvas. The GDI-only records cover map
 * mode, window and viewport origin, extent and scale, and ICM mode. Path records share state
 * through the cache: BeginPathRecord creates a GraphicsPath and sets the has-path flag. While that
 * flag is set, move and line records add figures and segments to the path, and polygon records add
 * polygons to it. EndPathRecord clears the flag but keeps the path, so ApplyClipPath can later
 * clip the canvas to it. Outside a path, lines and polygons are tested against hidden areas, the
 * elements they touch are rendered, the shape is drawn, and the same element kinds are then passed
 * again as null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    /// <summary>
    /// EMF replayer class
    /// </summary>
    internal partial class ElementRenderer : CanvasBase
    {
        #region Member Functions

        /// <summary>
        /// Reads an IntRecord and hands its value straight to SetMapMode on the cached device
        /// context; unlike the scale handlers, the result is not passed to CheckResult.
        /// </summary>
        private void ApplyMapMode(IntPtr buffer)
        {
            IntRecord mapMode = (IntRecord)ReadStructure(buffer, typeof(IntRecord));

            GdiNative.SetMapMode(GetCache().Hdc(), mapMode.Value);
        }

        private void ApplyWindowOrg(IntPtr buffer)
        {
            // The record's Value is a NativeSize, so its Width and Height are used as the new x
            // and y window origin.
            NativeSize newWindowOrg = ((PointRecord)ReadStructure(buffer, typeof(PointRecord))).Value;

            // Receives the previous origin from SetWindowOrgEx, which is then discarded.
            NativePoint oldWindowOrg = default(NativePoint);
            GdiNative.SetWindowOrgEx(GetCache().Hdc(), newWindowOrg.Width, newWindowOrg.Height,
                ref oldWindowOrg);
        }

        private void ApplyWindowExt(IntPtr buffer)
        {
            NativeSize extent = ((PointRecord)ReadStructure(buffer, typeof(PointRecord))).Value;

            NativeSize oldExtent = default(NativeSize);
            GdiNative.SetWindowExtEx(GetCache().Hdc(), extent.Width, extent.Height,
                ref oldExtent);
        }

        private void ApplyViewportOrg(IntPtr buffer)
        {
            NativePoint vpOrg = ((ViewportPointRecord)ReadStructure(buffer, typeof(ViewportPointRecord))).Value;

            NativePoint oldVpOrg = default(NativePoint);
            GdiNative.SetViewportOrgEx(GetCache().Hdc(), vpOrg.X, vpOrg.Y, ref oldVpOrg);
        }

        private void ApplyViewportExt(IntPtr buffer)
        {
            NativeSize extent = ((PointRecord)ReadStructure(buffer, typeof(PointRecord))).Value;

            NativeSize oldExtent = default(NativeSize);
            GdiNative.SetViewportExtEx(GetCache().Hdc(), extent.Width, extent.Height, ref oldExtent);
        }

        private void ApplyViewportScale(IntPtr buffer)
        {
            ScaleRecord scale = (ScaleRecord)ReadStructure(buffer, typeof(ScaleRecord));

            NativeSize oldVpExtent = default(NativeSize);
            // GDI multiplies the current viewport extent by XNum/XDenom and YNum/YDenom, so an
            // extent of 1000 with 1/2 becomes 500; the call's result goes through CheckResult.
            CanvasBase.CheckResult(GdiNative.ScaleViewportExtEx(GetCache().Hdc(), scale.XNum, scale.XDenom,
                scale.YNum, scale.YDenom, ref oldVpExtent));
        }

        private void ApplyWindowScale(IntPtr buffer)
        {
            ScaleRecord scale = (ScaleRecord)ReadStructure(buffer, typeof(ScaleRecord));

            NativeSize oldWindowExtent = default(NativeSize);
            // Same scaling as the viewport handler, applied to the window extent.
            CanvasBase.CheckResult(GdiNative.ScaleWindowExtEx(GetCache().Hdc(), scale.XNum, scale.XDenom,
                scale.YNum, scale.YDenom, ref oldWindowExtent));
        }

        private void BeginPathRecord(IntPtr buffer)
        {
            CanvasBase.CheckResult(GdiNative.BeginPath(GetCache().Hdc()));

            // The new clip path takes the current polygon fill mode, so a later clip with it
            // follows the same alternate or winding rule; any earlier path in the cache is
            // replaced.
            FillMode fillMode = GetCache().PolyFillMode();
            GetCache().SetClipPath(new GraphicsPath(fillMode));
            GetCache().SetHasPath(true);

            // With exact coordinates on, the path coordinate sequence restarts at every path
            // begin.
            if (renderContext.GetOptions().UseExactCoordinates)
            {
                renderContext.GetOptions().PathCoordinates().Reset();
            }
        }

        private void ApplyPathPoints(IntPtr buffer)
        {
            NativePoint point = ((LinePointRecord)ReadStructure(buffer, typeof(LinePointRecord))).Point;
            // A move-to only stores the logical point as the current position; RenderPathRecord
            // reads it as the start of the next segment.
            GetCache().SetCurrentPosition(NativePoint.ToPointF(point));

            // Starting a new figure keeps the next segment from being joined to the previous
            // subpath; this is skipped when there is no path or it is still empty.
            if (GetCache().ClipPath() != null && GetCache().ClipPath().PointCount > 0)
            {
                GetCache().ClipPath().StartFigure();
            }
        }

        private void RenderPathRecord(IntPtr buffer)
        {
            NativePoint destinationPt = ((LinePointRecord)ReadStructure(buffer, typeof(LinePointRecord))).Point;

            PointF startPoint = GetCache().CurrentPosition();
            PointF endPoint = new PointF((float)destinationPt.X, (float)destinationPt.Y);

            // Both ends are converted with LogicalToDevicePoint before being compared, added to a
            // path or drawn.
            startPoint = LogicalToDevicePoint(startPoint);
            endPoint = LogicalToDevicePoint(endPoint);

            if (renderContext.GetOptions().UseExactCoordinates)
            {
                // All four values are always taken in start X, start Y, end X, end Y order, even
                // when they are then rejected, so each line record uses one group of four from the
                // sequence.
                double exactStartX = renderContext.GetOptions().ExactCoordinates().Next();
                double exactStartY = renderContext.GetOptions().ExactCoordinates().Next();
                double exactEndX = renderContext.GetOptions().ExactCoordinates().Next();
                double exactEndY = renderContext.GetOptions().ExactCoordinates().Next();

                // The exact values replace the computed ones only if all four lie within 1 unit.
                // For example, computed end (100.4, 50) and exact (100.25, 50.1) are accepted, but
                // an exact X of 101.5 rejects the whole group.
                if (Math.Abs(exactEndX - endPoint.X) < 1d && Math.Abs(exactEndY - endPoint.Y) < 1d &&
                    Math.Abs(exactStartX - startPoint.X) < 1d && Math.Abs(exactStartY - startPoint.Y) < 1d)
                {
                    startPoint = new PointF((float)exactStartX, (float)exactStartY);
                    endPoint = new PointF((float)exactEndX, (float)exactEndY);
                }
            }

            // LineTo runs before the path check, so the GDI current position and any open GDI path
            // advance in both cases.
            CanvasBase.CheckResult(GdiNative.LineTo(GetCache().Hdc(), destinationPt.X, destinationPt.Y));

            // Inside a path the segment only becomes part of the clip path and nothing is drawn.
            if (GetCache().HasPath())
            {
                GetCache().ClipPath().AddLine(startPoint, endPoint);
                return;
            }

            if (GetCache().StrokePen() == null)
            {
                return;
            }

            PointF[] linePoints = new PointF[] { startPoint, endPoint };
            // The bounds of a horizontal or vertical line have zero height or width.
            RectangleF bounds = new RectangleF(Math.Min(startPoint.X, endPoint.X), Math.Min(startPoint.Y, endPoint.Y),
                Math.Abs(startPoint.X - endPoint.X), Math.Abs(startPoint.Y - endPoint.Y));
            bool isHidden = false;

            if (renderContext.GetHiddenAreas().Count() > 0)
            {
                // Hidden areas are queried with the page top added to Y, so the line's
                // page-relative Y is shifted onto the measure used by the hidden-area lookup.
                isHidden = renderContext.GetHiddenAreas().Intersects((double)bounds.X,
                    (double)(renderContext.GetPageTop() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
            }

            if (isHidden)
            {
                return;
            }

            if (clipEnabled)
            {
                // Clip regions are looked up by vertical extent and page index only; X is not
                // used.
                float top = Math.Min(startPoint.Y, endPoint.Y);
                float height = Math.Abs(startPoint.Y - endPoint.Y);
                ClipRegion[] clipRegions = renderContext.GetClipRegionProvider().GetRegions(
                    (double)(renderContext.GetPageTop() + top), renderContext.GetOptions().PageIndex, (double)height);
                RenderElements(clipRegions);
            }

            if (renderContext.GetBandRunProvider().Count() > 0)
            {
                BandRun[] bandRuns = renderContext.GetBandRunProvider().GetRuns(renderContext.GetOptions().PageIndex,
                    (double)bounds.X, (double)(renderContext.GetPageTop() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                RenderElements(bandRuns);
            }

            if (renderContext.GetDecorationRunProvider().Count() > 0)
            {
                DecorationRun[] decorationRuns = renderContext.GetDecorationRunProvider().GetRuns(renderContext.GetOptions().PageIndex,
                    (double)bounds.X, (double)(renderContext.GetPageTop() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                RenderElements(decorationRuns);
            }

            ((RepeatingCanvasRenderer2)GetCanvas()).ResetStrokeState(GetCache().StrokePen(), linePoints, true);

            // After the stroke, the element kinds passed before it are passed again as null in the
            // same order. Band and decoration runs get their null call even when no runs were
            // looked up.
            if (clipEnabled)
            {
                RenderElements((ClipRegion[])null);
            }

            RenderElements((BandRun[])null);
            RenderElements((DecorationRun[])null);
        }

        private void EndPathRecord(IntPtr buffer)
        {
            CanvasBase.CheckResult(GdiNative.EndPath(GetCache().Hdc()));
            // The path is kept in the cache, so a following ApplyClipPath can still use it.
            GetCache().SetHasPath(false);
        }

        private void AbortPathRecord(IntPtr buffer)
        {
            CanvasBase.CheckResult(GdiNative.AbortPath(GetCache().Hdc()));

            // Dropping the path makes a later ApplyClipPath return without clipping.
            if (GetCache().ClipPath() != null)
            {
                GetCache().SetClipPath((GraphicsPath)null);
            }

            GetCache().SetHasPath(false);
        }

        private void ApplyClipPath(IntPtr buffer)
        {
            IntRecord selectClip = (IntRecord)ReadStructure(buffer, typeof(IntRecord));
            GraphicsPath path = GetCache().ClipPath();

            // With no path, because none was begun or it was aborted, the record is ignored.
            if (path == null)
            {
                return;
            }

            PathOperation operation = (PathOperation)selectClip.Value;
            // Copy is mapped to 0, which is CombineMode.Replace; every other operation is cast as
            // is, so its number must equal the CombineMode value wanted.
            int combineMode = operation == PathOperation.Copy ? 0 : (int)operation;

            GetCanvas().ClipToPath(path, (CombineMode)combineMode);
        }

        private void RenderPolygonRecord(IntPtr buffer)
        {
            CurvePathData polygon = default(CurvePathData);
            // CopyStructureFields fills the struct from the buffer, and FloatPointsToPointF then
            // converts its point array for GDI+.
            polygon = (CurvePathData)CopyStructureFields(buffer, polygon);
            PointF[] points = FloatPointsToPointF(polygon.Points);

            // Any exception while building or drawing the polygon is caught and ignored, and the
            // record then draws nothing further.
            GraphicsPath path = null;
            try
            {
                // Inside a path the polygon is added to the clip path as a closed figure and is
                // not drawn.
                if (GetCache().HasPath())
                {
                    GetCache().ClipPath().AddPolygon(points);
                    return;
                }

                path = new GraphicsPath(GetCache().PolyFillMode());
                path.AddPolygon(points);
                // Bounds are measured under the current Graphics transform, so hidden-area and run
                // lookups use transformed coordinates.
                RectangleF bounds = path.GetBounds(GetGraphics().Transform);
                bool isHidden = false;

                if (renderContext.GetHiddenAreas().Count() > 0)
                {
                    isHidden = renderContext.GetHiddenAreas().Intersects((double)bounds.X,
                        (double)(renderContext.GetPageTop() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                }

                if (!isHidden)
                {
                    if (clipEnabled)
                    {
                        // Computed the same way as the bounds above, so it gives the same
                        // rectangle.
                        RectangleF clipBounds = path.GetBounds(GetGraphics().Transform);
                        ClipRegion[] clipRegions = renderContext.GetClipRegionProvider().GetRegions(
                            (double)(renderContext.GetPageTop() + clipBounds.Y), renderContext.GetOptions().PageIndex,
                            (double)clipBounds.Height);
                        RenderElements(clipRegions);
                    }

                    if (renderContext.GetBandRunProvider().Count() > 0)
                    {
                        BandRun[] bandRuns = renderContext.GetBandRunProvider().GetRuns(renderContext.GetOptions().PageIndex,
                            (double)bounds.X, (double)(renderContext.GetPageTop() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                        RenderElements(bandRuns);
                    }

                    if (renderContext.GetDecorationRunProvider().Count() > 0)
                    {
                        DecorationRun[] decorationRuns = renderContext.GetDecorationRunProvider().GetRuns(renderContext.GetOptions().PageIndex,
                            (double)bounds.X, (double)(renderContext.GetPageTop() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                        RenderElements(decorationRuns);
                    }

                    // Filling needs both a brush and fill enabled in the render context; it runs
                    // before stroking so the outline is drawn over the fill.
                    if (GetCache().FillBrush() != null && renderContext.IsFillEnabled())
                    {
                        GetCanvas().FillPath(GetCache().FillBrush(), path);
                    }

                    if (GetCache().StrokePen() != null)
                    {
                        GetCanvas().StrokeGraphicsPath(GetCache().StrokePen(), path);
                    }

                    if (clipEnabled)
                    {
                        RenderElements((ClipRegion[])null);
                    }

                    RenderElements((BandRun[])null);
                    RenderElements((DecorationRun[])null);
                }
            }
            catch
            {
            }
            finally
            {
                // Only the temporary path is disposed here; the clip path in the cache is not
                // touched.
                if (path != null)
                    path.Dispose();
            }
        }

        private void ApplyIcmMode(IntPtr buffer)
        {
            // The ICM mode value is passed to SetICMMode without its result being checked.
            IntRecord icmMode = (IntRecord)ReadStructure(buffer, typeof(IntRecord));

            GdiNative.SetICMMode(GetCache().Hdc(), icmMode.Value);
        }

        #endregion
    }
}
