/*
 * Replays device-context records against three stores kept in step: the native HDC through
 * GdiNative, the canvas, and the cache with its object table. ReplayWindowRecord sets the map mode
 * and begins canvas drawing, and FinishRecord ends it. Pens and brushes are built from records and
 * stored under their record index. SelectObjectByIndex later fetches them, and
 * SelectObjectByHandle removes them. ReplayPolyPath checks buffer sizes first, builds closed
 * polygons, and either adds them to an open path or fills and strokes them with the same tracker
 * sequence as the shape renderers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class ElementRenderer : CanvasBase
    {
        private void ReplayWindowRecord(byte[] data)
        {
            if (data == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

            int offset = 0;
            // Both rectangles are read only to advance offset, and their values are dropped.
            ReadRectangle(data, ref offset);
            ReadRectangle(data, ref offset);

            // MM_ANISOTROPIC
            GdiNative.SetMapMode(GetCache().Hdc(), 8);
            GetCanvas().BeginDrawing();

            // Exceptions from PaintSelection are swallowed, so a failed selection paint never
            // stops the replay.
            if (renderContext != null && renderContext.IsSelectionEnabled())
            {
                try
                {
                    PaintSelection();
                }
                catch
                {
                }
            }
        }

        private void FinishRecord()
        {
            // Ends the drawing that ReplayWindowRecord began with BeginDrawing.
            GetCanvas().EndDrawing();
        }

        private void SaveDeviceContext(byte[] data)
        {
            if (data == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

            // The native DC is saved first, then the canvas state is stored in the cache, then the
            // cache pushes its own state.
            GdiNative.SaveDC(GetCache().Hdc());
            GetCache().SetSavedState(GetCanvas().Save());
            GetCache().PushState();
        }

        private void RestoreDeviceContext(byte[] data)
        {
            if (data == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));

            // The first four bytes give the index for RestoreDC and RestoreState, while the canvas
            // goes back to whatever SavedState returns.
            int savedIndex = BitConverter.ToInt32(data, 0);
            GdiNative.RestoreDC(GetCache().Hdc(), savedIndex);
            GetCanvas().Restore(GetCache().SavedState());
            GetCache().RestoreState(savedIndex);
        }

        private void ApplyMiterLimit(IntPtr recordPointer)
        {
            MiterLimitRecord record = (MiterLimitRecord)ReadStructure(recordPointer, typeof(MiterLimitRecord));
            float previousLimit;
            CanvasBase.CheckResult(GdiNative.SetMiterLimit(GetCache().Hdc(), record.Limit, out previousLimit));

            // The limit goes through TransformX before reaching the pen, while the DC receives the
            // raw value.
            if (GetCache().StrokePen() != null)
                GetCache().StrokePen().MiterLimit = TransformX((float)record.Limit);
        }

        private void ApplyWorldTransform(IntPtr recordPointer)
        {
            WorldTransformRecord record = (WorldTransformRecord)ReadStructure(recordPointer, typeof(WorldTransformRecord));
            // The advanced graphics mode is set before ModifyWorldTransform so the DC accepts the
            // world transform.
            ApplyAdvancedGraphicsMode();
            CanvasBase.CheckResult(GdiNative.ModifyWorldTransform(GetCache().Hdc(), ref record.Transform, (int)record.Mode));
        }

        private void ApplyPen(IntPtr recordPointer)
        {
            PenRecord record = default(PenRecord);
            record = (PenRecord)CopyStructureFields(recordPointer, record);

            float width = record.Width;
            // Only when the type bits (mask 0xF0000) equal 0x10000 does the width go through
            // ConvertWidth, so style 0x10001 is converted and 0x00001 is not.
            if ((record.Style & 0xF0000) == 0x10000)
                width = ConvertWidth(width);

            Pen pen = new Pen(ColorConverter.FromArgbValue(record.Color), width);

            float miterLimit;
            // The pen takes the miter limit currently on the DC, as set by ApplyMiterLimit, when
            // the query succeeds.
            if (GdiNative.GetMiterLimit(GetCache().Hdc(), out miterLimit))
                pen.MiterLimit = miterLimit;

            PenStyle penStyle = (PenStyle)(record.Style & 0xF);
            // Dash values 0–4 are cast directly to DashStyle, and higher values keep the pen's
            // default solid style.
            if ((int)penStyle < 5)
                pen.DashStyle = (DashStyle)penStyle;

            PenEndCapStyle endCap = (PenEndCapStyle)(record.Style & 0xF00);
            // A cap field of 0 gives round caps on both ends, and values other than Square or Flat
            // keep the defaults.
            if ((int)endCap == 0)
            {
                pen.EndCap = LineCap.Round;
                pen.StartCap = pen.EndCap;
            }
            else if (endCap == PenEndCapStyle.Square)
            {
                pen.EndCap = LineCap.Square;
                pen.StartCap = pen.EndCap;
            }
            else if (endCap == PenEndCapStyle.Flat)
            {
                pen.EndCap = LineCap.Flat;
                pen.StartCap = pen.EndCap;
            }

            PenLineJoinStyle lineJoin = (PenLineJoinStyle)(record.Style & 0xF000);
            // The join field works the same way, with 0 giving a round join.
            if ((int)lineJoin == 0)
                pen.LineJoin = LineJoin.Round;
            else if (lineJoin == PenLineJoinStyle.Bevel)
                pen.LineJoin = LineJoin.Bevel;
            else if (lineJoin == PenLineJoinStyle.Miter)
                pen.LineJoin = LineJoin.Miter;

            // The pen is stored under record.Index for later selection by index.
            GetCache().Cache().Add(pen, record.Index);
        }

        private void SelectObjectByIndex(byte[] data)
        {
            if (data == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

            int objectIndex = BitConverter.ToInt32(data, 0);
            object graphicsObject = GetCache().Cache().Get(objectIndex);
            // The object fetched from the table is handed to RestoreObject and stays in the table.
            GetCache().RestoreObject(graphicsObject);
        }

        private void SelectObjectByHandle(byte[] data)
        {
            if (data == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

            int objectIndex = BitConverter.ToInt32(data, 0);
            // Unlike SelectObjectByIndex, this takes the entry out of the table before handing it
            // to ReleaseObject.
            object graphicsObject = GetCache().Cache().Remove(objectIndex);
            GetCache().ReleaseObject(graphicsObject);
        }

        private void ApplyBrush(IntPtr recordPointer)
        {
            BrushRecord record = (BrushRecord)ReadStructure(recordPointer, typeof(BrushRecord));
            Brush brush = null;
            Color color = ColorConverter.FromArgbValue(record.LogBrush.Color);
            BrushStyle style = record.LogBrush.Style;

            switch (style)
            {
                case BrushStyle.Solid:
                    brush = new SolidBrush(color);
                    break;
                case BrushStyle.Null:
                    // Color.Empty has zero alpha, so a null brush is stored but paints nothing
                    // visible.
                    brush = new SolidBrush(Color.Empty);
                    break;
                case BrushStyle.Hatched:
                    uint hatch = record.LogBrush.Hatch;
                    // The hatch background is the DC's background color at the time the brush is
                    // created.
                    Color backColor = ColorConverter.FromArgbValue(GdiNative.GetBkColor(GetCache().Hdc()));
                    brush = new HatchBrush((HatchStyle)(int)hatch, color, backColor);
                    break;
            }

            // Styles other than Solid, Null and Hatched leave brush null, so nothing is stored for
            // that index.
            if (brush != null)
                GetCache().Cache().Add(brush, record.Index);
        }

        private void ApplyPolyFillMode(IntPtr recordPointer)
        {
            // The record value is shifted down by one, so 1 becomes FillMode.Alternate (0) and 2
            // becomes Winding (1).
            FillMode fillMode = (FillMode)(((IntRecord)ReadStructure(recordPointer, typeof(IntRecord))).Value - 1);
            GetCache().SetPolyFillMode(fillMode);
        }

        private void ReplayPolyPath(byte[] data, bool isInt32)
        {
            if (data == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

            int offset = 0;
            int intSize = CanvasBase.IntSize;
            ReadRectangle(data, ref offset);
            int polygonCount = BitConverter.ToInt32(data, offset);
            offset += intSize;
            int pointCount = BitConverter.ToInt32(data, offset);
            offset += intSize;

            int remaining = data.Length - offset;
            // With 100 bytes left and IntSize 4, at most 25 polygon counts fit, and 2 polygons
            // leave 92 bytes for 23 16-bit points or 11 32-bit points; a record that fails returns
            // silently.
            if (polygonCount < 0 || pointCount < 0 || polygonCount > remaining / intSize)
                return;
            remaining -= polygonCount * intSize;
            int pointSize = isInt32 ? 2 * intSize : 2 * sizeof(short);
            if (pointCount > remaining / pointSize)
                return;

            int[] polygonPointCounts = ReadIntArray(data, polygonCount, ref offset);
            Point[] points = ReadPointArray(data, pointCount, ref offset, isInt32);

            int pointIndex = 0;
            GraphicsPath path = new GraphicsPath(GetCache().PolyFillMode());

            for (int polygon = 0; polygon < polygonCount; polygon++)
            {
                int count = polygonPointCounts[polygon];
                // A negative count, or one larger than the points left, stops the loop, and
                // polygons already added are kept.
                if (count < 0 || count > points.Length - pointIndex)
                    break;
                PointF[] polygonPoints = new PointF[count];
                bool hasDistinctPoints = false;

                for (int i = 0; i < count; i++)
                {
                    PointF point = points[pointIndex + i];
                    polygonPoints[i] = point;
                    if (i > 0 && polygonPoints[i - 1] != point)
                        hasDistinctPoints = true;
                }

                pointIndex += count;

                // A polygon is added only if some neighbouring points differ, so counts of 0 or 1,
                // or all-identical points, are skipped.
                if (hasDistinctPoints)
                {
                    path.AddPolygon(polygonPoints);
                    path.CloseFigure();
                }
            }

            // With a path open the polygons join the clip path and nothing is drawn.
            if (GetCache().HasPath())
            {
                GetCache().ClipPath().AddPath(path, false);
            }
            else
            {
                RectangleF bounds = path.GetBounds(GetGraphics().Transform);
                bool excluded = false;
                if (renderContext.ExcludedAreas().Count() > 0)
                    excluded = renderContext.ExcludedAreas().Covers((double)bounds.X, (double)(renderContext.VerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);

                if (!excluded)
                {
                    if (clipEnabled)
                    {
                        RectangleF transformedBounds = path.GetBounds(GetGraphics().Transform);
                        ClipRegion[] clipRegions = renderContext.ClipRegions().FindInBand((double)(renderContext.VerticalOffset() + transformedBounds.Y), renderContext.CurrentPage().Index, (double)transformedBounds.Height);
                        RenderElements(clipRegions);
                    }

                    if (renderContext.BandRuns().Count() > 0)
                    {
                        BandRun[] bandRuns = renderContext.BandRuns().FindInArea(renderContext.CurrentPage().Index, (double)bounds.X, (double)(renderContext.VerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                        RenderElements(bandRuns);
                    }

                    if (renderContext.DecorationRuns().Count() > 0)
                    {
                        DecorationRun[] decorationRuns = renderContext.DecorationRuns().FindInArea(renderContext.CurrentPage().Index, (double)bounds.X, (double)(renderContext.VerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
                        RenderElements(decorationRuns);
                    }

                    // The fill runs before the stroke so the outline lands on top, and the fill
                    // also needs IsFillEnabled.
                    if (GetCache().FillBrush() != null && renderContext.IsFillEnabled())
                        GetCanvas().FillPath(GetCache().FillBrush(), path);

                    if (GetCache().StrokePen() != null)
                        GetCanvas().DrawPath(GetCache().StrokePen(), path);

                    if (clipEnabled)
                        RenderElements((ClipRegion[])null);

                    RenderElements((BandRun[])null);
                    RenderElements((DecorationRun[])null);
                }
            }

            // The path is disposed after either branch.
            path.Dispose();
        }
    }
}
