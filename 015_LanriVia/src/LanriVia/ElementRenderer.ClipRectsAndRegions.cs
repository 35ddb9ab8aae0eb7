/*
 * Replays records that move the pen, carve or narrow the canvas clip, or build paths and rectangle
 * regions from raw byte buffers and then fill or stroke them. The drawing methods follow one
 * sequence: build the shape, take its bounds with the current graphics transform, skip it when
 * those bounds hit an exclusion zone, draw the overlapping clip regions, bands and decorations,
 * draw the shape, then call the same RenderElements overloads again with null. Tracker queries
 * shift Y by OffsetY and pass X unchanged. ParsePathData first checks HasPath and, when a path is
 * open, only adds its shape to the clip path. ApplyStyle, FlattenPath and WidenPath only change
 * cached state or the clip path.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class ElementRenderer : CanvasBase
    {
        // graphics 

        private void ApplyLocation(IntPtr record)
        {
            // The point goes through TransformX and TransformY, so MoveTo receives transformed
            // coordinates rather than the recorded ones.
            var location = (LocationBox)ReadStructure(record, typeof(LocationBox));

            float x = TransformX((float)location.Point.X);
            float y = TransformY((float)location.Point.Y);

            GetCanvas().MoveTo(x, y);
        }

        private void ApplyBounds(IntPtr record)
        {
            var box = (BoundsBox)ReadStructure(record, typeof(BoundsBox));

            RectangleF rc = LogicalToDeviceRectangle(FontBounds.ToRectangleF(box.Bounds));
            // Rectangle.Truncate cuts X, Y, Width and Height separately, so (10.7, 5.2, 20.9, 3.5)
            // excludes (10, 5, 20, 3).
            GetCanvas().ExcludeClip(Rectangle.Truncate(rc));
        }

        private void ApplyClipBounds(IntPtr record)
        {
            var box = (BoundsBox)ReadStructure(record, typeof(BoundsBox));

            RectangleF rc = LogicalToDeviceRectangle(FontBounds.ToRectangleF(box.Bounds));
            // Unlike ApplyBounds, the float rectangle is intersected without truncation.
            GetCanvas().IntersectClip(rc);
        }

        // filler and stroke functions

        private void ParsePathData(byte[] data, bool compressed)
        {
            if (data == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

            int offset = 0;
            int step = CanvasBase.IntSize;
            // The leading rectangle is read only to move the offset past it, and its value is
            // dropped.
            ReadRectangle(data, ref offset);

            int count = BitConverter.ToInt32(data, offset);
            offset += step;

            // ReadPointArray advances offset past the points, leaving it at the first point-type
            // byte.
            Point[] points = ReadPointArray(data, count, ref offset, compressed);

            // The number of type bytes is capped by the bytes left, so 5 points with 3 bytes
            // remaining give 3 types.
            int typeCount = Math.Min(points.Length, data.Length - offset);

            GetCache().CurrentPosition();

            byte[] types = new byte[typeCount];
            for (int k = 0; k < typeCount; k++)
            {
                byte bt = data[offset + k];

                // Bit 0 adds CloseSubpath, and bits 1–2 pick Line (2) or Bezier (4), while 0 or 6
                // stay Start; byte 5 gives Bezier with CloseSubpath.
                PathPointType pt = PathPointType.Start;

                if ((bt & 1) > 0)
                {
                    // close subpath
                    pt |= PathPointType.CloseSubpath;
                }

                if ((bt & 6) == 2)
                {
                    // line
                    pt |= PathPointType.Line;
                }

                if ((bt & 6) == 4)
                {
                    // bezier
                    pt |= PathPointType.Bezier;
                }

                types[k] = (byte)pt;
            }

            var path = new GraphicsPath(points, types);
            path.FillMode = GetCache().PolyFillMode();

            // With a path open the shape joins the clip path unconnected (false) and nothing is
            // drawn.
            if (GetCache().HasPath())
            {
                GetCache().ClipPath().AddPath(path, false);
                return;
            }

            // Without a stroke pen the path is never drawn, so no bounds or tracker work is done.
            if (GetCache().StrokePen() == null)
                return;

            var bounds = path.GetBounds(GetGraphics().Transform);

            bool excluded = false;
            if (renderContext.ExclusionZones().Count() > 0)
                excluded = renderContext.ExclusionZones().Intersects((double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);

            // Any overlap with an exclusion zone drops the shape before the trackers are queried.
            if (excluded)
            {
                path.Dispose();
                return;
            }

            if (clipEnabled)
            {
                var clipBounds = path.GetBounds(GetGraphics().Transform);
                // Clip regions are matched only by the vertical range and page index, not by X.
                ClipRegion[] regions = renderContext.ClipRegions().FindInRange((double)(renderContext.OffsetY() + clipBounds.Y), renderContext.CurrentPage().Index, (double)clipBounds.Height);
                RenderElements(regions);
            }

            if (renderContext.BandRuns().Count() > 0)
            {
                BandRun[] bands = renderContext.BandRuns().FindIntersecting(renderContext.CurrentPage().Index, (double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                RenderElements(bands);
            }

            if (renderContext.DecorationRuns().Count() > 0)
            {
                DecorationRun[] decorations = renderContext.DecorationRuns().FindIntersecting(renderContext.CurrentPage().Index, (double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                RenderElements(decorations);
            }

            // The stroke is drawn after the lookups and before the null calls, so found elements
            // stay around it.
            GetCanvas().DrawPath(GetCache().StrokePen(), path);

            if (clipEnabled)
                RenderElements((ClipRegion[])null);

            RenderElements((BandRun[])null);
            RenderElements((DecorationRun[])null);

            path.Dispose();
        }

        private void ApplyStyle(IntPtr record)
        {
            // The record's Value is cast to ArcDirection and only stored in the cache.
            var direction = (ArcDirection)((StyleWrapper)ReadStructure(record, typeof(StyleWrapper))).Value;
            GetCache().SetArcDirection(direction);
        }

        private void FlattenPath(IntPtr record)
        {
            // Flatten turns the clip path's curves into line segments, and it does nothing when no
            // clip path exists.
            if (GetCache().ClipPath() != null)
                GetCache().ClipPath().Flatten();
        }

        private void WidenPath(IntPtr record)
        {
            // Widen needs both a clip path and a stroke pen, and it replaces the path with the
            // outline that pen would stroke.
            if (GetCache().ClipPath() != null && GetCache().StrokePen() != null)
                GetCache().ClipPath().Widen(GetCache().StrokePen());
        }

        private void RenderShapes(byte[] data, IntPtr record)
        {
            if (data == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            Type blockType = typeof(PointBlock);
            var block = (PointBlock)ReadStructure(record, blockType);
            int headerSize = Marshal.SizeOf(blockType);

            // Rectangle data starts right after the marshalled header, at offset
            // Marshal.SizeOf(PointBlock).
            int offset = headerSize;
            // Each rectangle is four ints, so a Count of 3 with IntSize 4 gives 48 bytes, cut down
            // to the bytes actually left.
            int byteCount = Math.Min(block.RegionData.Header.Count * CanvasBase.IntSize * 4, data.Length - offset);
            int rectSize = Marshal.SizeOf(typeof(FontBounds));

            // The region starts empty, so each union only adds the rectangles read from the
            // record.
            var region = new Region(Rectangle.Empty);

            for (int k = 0; k < byteCount; k += rectSize)
            {
                RectangleF rc = FontBounds.ToRectangleF(ReadRectangle(data, ref offset));
                // Each rectangle is converted to device space before the union, so the region and
                // its bounds are in device units.
                rc = LogicalToDeviceRectangle(rc);
                region.Union(rc);
            }

            int index = block.BrushIndex;
            // The brush comes from the object table by BrushIndex, and an entry that is not a
            // Brush yields null, so nothing is drawn.
            var brush = GetCache().Cache().Objects()[(object)index] as Brush;

            if (brush != null)
            {
                var bounds = region.GetBounds(GetGraphics());

                bool excluded = false;
                if (renderContext.ExclusionZones().Count() > 0)
                    excluded = renderContext.ExclusionZones().Intersects((double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);

                if (!excluded)
                {
                    if (clipEnabled)
                    {
                        var clipBounds = region.GetBounds(GetGraphics());
                        ClipRegion[] regions = renderContext.ClipRegions().FindInRange((double)(renderContext.OffsetY() + clipBounds.Y), renderContext.CurrentPage().Index, (double)clipBounds.Height);
                        RenderElements(regions);
                    }

                    if (renderContext.BandRuns().Count() > 0)
                    {
                        BandRun[] bands = renderContext.BandRuns().FindIntersecting(renderContext.CurrentPage().Index, (double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                        RenderElements(bands);
                    }

                    if (renderContext.DecorationRuns().Count() > 0)
                    {
                        DecorationRun[] decorations = renderContext.DecorationRuns().FindIntersecting(renderContext.CurrentPage().Index, (double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                        RenderElements(decorations);
                    }

                    // The fill sits between the tracker lookups and the null calls, in the same
                    // order ParsePathData uses for its stroke.
                    GetCanvas().FillRegion(brush, region);

                    if (clipEnabled)
                        RenderElements((ClipRegion[])null);

                    RenderElements((BandRun[])null);
                    RenderElements((DecorationRun[])null);
                }
            }

            // The region is disposed on each path that reaches here, drawn or skipped.
            region.Dispose();
        }

        private void RenderClippedShapes(byte[] data, IntPtr record)
        {
            if (data == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

            Type blockType = typeof(RegionBlock);
            var block = (RegionBlock)ReadStructure(record, blockType);
            int headerSize = Marshal.SizeOf(blockType);

            int offset = headerSize;
            int byteCount = Math.Min(block.RegionData.Header.Count * CanvasBase.IntSize * 4, data.Length - offset);
            int rectSize = Marshal.SizeOf(typeof(FontBounds));

            var region = new Region(Rectangle.Empty);

            for (int k = 0; k < byteCount; k += rectSize)
            {
                RectangleF rc = FontBounds.ToRectangleF(ReadRectangle(data, ref offset));
                rc = LogicalToDeviceRectangle(rc);
                region.Union(rc);
            }

            // This variant fills with the cache's current fill brush instead of a brush named by
            // the record.
            if (GetCache().FillBrush() != null)
            {
                var bounds = region.GetBounds(GetGraphics());

                bool excluded = false;
                if (renderContext.ExclusionZones().Count() > 0)
                    excluded = renderContext.ExclusionZones().Intersects((double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);

                if (!excluded)
                {
                    if (clipEnabled)
                    {
                        var clipBounds = region.GetBounds(GetGraphics());
                        ClipRegion[] regions = renderContext.ClipRegions().FindInRange((double)(renderContext.OffsetY() + clipBounds.Y), renderContext.CurrentPage().Index, (double)clipBounds.Height);
                        RenderElements(regions);
                    }

                    if (renderContext.BandRuns().Count() > 0)
                    {
                        BandRun[] bands = renderContext.BandRuns().FindIntersecting(renderContext.CurrentPage().Index, (double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                        RenderElements(bands);
                    }

                    if (renderContext.DecorationRuns().Count() > 0)
                    {
                        DecorationRun[] decorations = renderContext.DecorationRuns().FindIntersecting(renderContext.CurrentPage().Index, (double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                        RenderElements(decorations);
                    }

                    // With FillRegionsEnabled false, the tracker lookups and null calls still run
                    // and only the fill is skipped.
                    if (renderContext.FillRegionsEnabled())
                        GetCanvas().FillRegion(GetCache().FillBrush(), region);

                    if (clipEnabled)
                        RenderElements((ClipRegion[])null);

                    RenderElements((BandRun[])null);
                    RenderElements((DecorationRun[])null);
                }
            }

            region.Dispose();
        }
    }
}
