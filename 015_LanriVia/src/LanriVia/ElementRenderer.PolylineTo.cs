using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// Converts metafile drawing records to PDF drawing commands
    /// </summary>
    internal partial class ElementRenderer : CanvasBase
    {
        /// <summary>
        /// Reads a PolylineTo record with native points, updates the current position
        /// and adds the polyline to the current path or draws it on the canvas
        /// </summary>
        /// <param name="recordPtr">Pointer to the metafile record</param>
        void DrawPolylineTo(IntPtr recordPtr)
        {
            // read metafile record for the polylineto command
            var record = (BezierSegment)this.CopyStructureFields(recordPtr, new BezierSegment());

            // convert the points and start from the current position
            PointF[] points = this.NativePointsToPointF(record.ᜂ);
            PointF[] polyline = this.PrependCurrentPoint(points);

            // update the current position in the device context
            GdiNative.PolylineTo(this.GetCache().agf(), record.ᜂ, record.ᜁ);

            // add the points to the path being recorded
            if (this.GetCache().ᜠ())
            {
                this.GetCache().agm().AddLines(polyline);
                return;
            }

            if (this.GetCache().agl() == null)
            {
                return;
            }

            // compute the bounds of the polyline
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            for (int i = 0; i < polyline.Length; i++)
            {
                PointF point = polyline[i];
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

            RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
            bool hidden = false;
            if (this.renderContext.ᣍ().ᜁ() > 0)
            {
                hidden = this.renderContext.ᣍ().ᜁ(bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
            }
            if (hidden)
            {
                return;
            }

            // apply the clip regions for the vertical extent of the polyline
            if (this.clipEnabled)
            {
                float top = float.MaxValue;
                float bottom = float.MinValue;
                for (int i = 0; i < polyline.Length; i++)
                {
                    PointF point = polyline[i];
                    if (point.Y < top)
                    {
                        top = point.Y;
                    }
                    if (point.Y > bottom)
                    {
                        bottom = point.Y;
                    }
                }

                float height = bottom - top;
                ClipRegion[] clipRegions = this.renderContext.ᣇ().ᜁ(this.renderContext.ᣏ() + top, this.renderContext.ᣃ().ᜅ, height);
                this.RenderElements(clipRegions);
            }

            if (this.renderContext.ᣉ().ᜃ() > 0)
            {
                BandRun[] bands = this.renderContext.ᣉ().ᜂ(this.renderContext.ᣃ().ᜅ, bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
                this.RenderElements(bands);
            }

            if (this.renderContext.ᣋ().ᜃ() > 0)
            {
                DecorationRun[] decorations = this.renderContext.ᣋ().ᜂ(this.renderContext.ᣃ().ᜅ, bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
                this.RenderElements(decorations);
            }

            // draw the polyline
            this.ᜉ().ឃ(this.GetCache().agl(), polyline);

            if (this.clipEnabled)
            {
                this.RenderElements((ClipRegion[])null);
            }
            this.RenderElements((BandRun[])null);
            this.RenderElements((DecorationRun[])null);
        }

        /// <summary>
        /// Reads a PolylineTo record with floating point coordinates, updates the current position
        /// and adds the polyline to the current path or draws it on the canvas
        /// </summary>
        /// <param name="recordPtr">Pointer to the metafile record</param>
        void DrawPolylineToFloat(IntPtr recordPtr)
        {
            // read metafile record for the polylineto command
            var record = (FlattenedSegment)this.CopyStructureFields(recordPtr, new FlattenedSegment());

            // convert the points and start from the current position
            PointF[] points = this.FloatPointsToPointF(record.ᜂ);
            PointF[] polyline = this.PrependCurrentPoint(points);
            NativePoint[] nativePoints = this.FloatPointsToNative(record.ᜂ);

            // update the current position in the device context
            GdiNative.PolylineTo(this.GetCache().agf(), nativePoints, record.ᜁ);

            // add the points to the path being recorded
            if (this.GetCache().ᜠ())
            {
                this.GetCache().agm().AddLines(polyline);
                return;
            }

            if (this.GetCache().agl() == null)
            {
                return;
            }

            // compute the bounds of the polyline
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            for (int i = 0; i < polyline.Length; i++)
            {
                PointF point = polyline[i];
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

            RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
            bool hidden = false;
            if (this.renderContext.ᣍ().ᜁ() > 0)
            {
                hidden = this.renderContext.ᣍ().ᜁ(bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
            }
            if (hidden)
            {
                return;
            }

            // apply the clip regions for the vertical extent of the polyline
            if (this.clipEnabled)
            {
                float top = float.MaxValue;
                float bottom = float.MinValue;
                for (int i = 0; i < polyline.Length; i++)
                {
                    PointF point = polyline[i];
                    if (point.Y < top)
                    {
                        top = point.Y;
                    }
                    if (point.Y > bottom)
                    {
                        bottom = point.Y;
                    }
                }

                float height = bottom - top;
                ClipRegion[] clipRegions = this.renderContext.ᣇ().ᜁ(this.renderContext.ᣏ() + top, this.renderContext.ᣃ().ᜅ, height);
                this.RenderElements(clipRegions);
            }

            if (this.renderContext.ᣉ().ᜃ() > 0)
            {
                BandRun[] bands = this.renderContext.ᣉ().ᜂ(this.renderContext.ᣃ().ᜅ, bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
                this.RenderElements(bands);
            }

            if (this.renderContext.ᣋ().ᜃ() > 0)
            {
                DecorationRun[] decorations = this.renderContext.ᣋ().ᜂ(this.renderContext.ᣃ().ᜅ, bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
                this.RenderElements(decorations);
            }

            // draw the polyline
            this.ᜉ().ឃ(this.GetCache().agl(), polyline);

            if (this.clipEnabled)
            {
                this.RenderElements((ClipRegion[])null);
            }
            this.RenderElements((BandRun[])null);
            this.RenderElements((DecorationRun[])null);
        }

        /// <summary>
        /// Reads a record with a set of polygons and adds them to the current path or draws them on the canvas
        /// </summary>
        /// <param name="data">The record data</param>
        /// <param name="compressed">Passed to the reading of the points of the polygons</param>
        void DrawPolyPolygon(byte[] data, bool compressed)
        {
            if (data == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            }

            // read data from memory
            int offset = 0;
            int intSize = CanvasBase.agd;
            this.ReadRectangle(data, ref offset);
            int polygonCount = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int pointCount = BitConverter.ToInt32(data, offset);
            offset += intSize;

            // the counts must describe data that is present in the record
            int remaining = data.Length - offset;
            if (polygonCount < 0 || pointCount < 0 || polygonCount > remaining / intSize || pointCount > remaining)
            {
                throw new ArgumentException("The polygon record data is not valid.", "data");
            }

            int[] polygonPointCounts = this.ReadIntArray(data, polygonCount, ref offset);
            Point[] points = this.ReadPointArray(data, pointCount, ref offset, compressed);

            // build the path from the polygons
            int pointIndex = 0;
            GraphicsPath path = new GraphicsPath(this.GetCache().ᜤ());
            for (int polygon = 0; polygon < polygonCount; polygon++)
            {
                int count = polygonPointCounts[polygon];
                if (count < 0 || count > points.Length - pointIndex)
                {
                    path.Dispose();
                    throw new ArgumentException("The polygon record data is not valid.", "data");
                }
                PointF[] polygonPoints = new PointF[count];
                int index = 0;
                for (int i = pointIndex; i < pointIndex + count; i++)
                {
                    polygonPoints[index] = points[i];
                    index++;
                }
                pointIndex += index;

                if (this.GetCache().agl() != null)
                {
                    path.AddLines(polygonPoints);
                    path.CloseFigure();
                }
            }

            // add the path data to the path being recorded
            if (this.GetCache().ᜠ())
            {
                this.GetCache().agm().AddPath(path, false);
                return;
            }

            if (this.GetCache().agl() == null)
            {
                return;
            }

            RectangleF bounds = path.GetBounds(this.GetGraphics().Transform);
            bool hidden = false;
            if (this.renderContext.ᣍ().ᜁ() > 0)
            {
                hidden = this.renderContext.ᣍ().ᜁ(bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
            }

            if (!hidden)
            {
                // apply the clip regions for the vertical extent of the path
                if (this.clipEnabled)
                {
                    RectangleF clipBounds = path.GetBounds(this.GetGraphics().Transform);
                    ClipRegion[] clipRegions = this.renderContext.ᣇ().ᜁ(this.renderContext.ᣏ() + clipBounds.Y, this.renderContext.ᣃ().ᜅ, clipBounds.Height);
                    this.RenderElements(clipRegions);
                }

                if (this.renderContext.ᣉ().ᜃ() > 0)
                {
                    BandRun[] bands = this.renderContext.ᣉ().ᜂ(this.renderContext.ᣃ().ᜅ, bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
                    this.RenderElements(bands);
                }

                if (this.renderContext.ᣋ().ᜃ() > 0)
                {
                    DecorationRun[] decorations = this.renderContext.ᣋ().ᜂ(this.renderContext.ᣃ().ᜅ, bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
                    this.RenderElements(decorations);
                }

                // draw the polygons
                this.ᜉ().ង(this.GetCache().agl(), path);

                if (this.clipEnabled)
                {
                    this.RenderElements((ClipRegion[])null);
                }
                this.RenderElements((BandRun[])null);
                this.RenderElements((DecorationRun[])null);
            }

            // release any resources
            path.Dispose();
        }
    }
}
