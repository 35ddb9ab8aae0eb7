/*
 * Replays arc and pie records of an EMF metafile onto the canvas. Each method reads a
 * ShapeGeometry record and maps its bounding box and its start and end points to device space. It
 * then turns the points into a start angle and a negative sweep around the centre of the box. If
 * the current state has a clip path, the shape is only added to that path. Otherwise the shape's
 * bounds are tested against the context's margins, and a shape that is not blocked is painted
 * between two rounds of Draw*Segments calls: first with overlay, watermark and border results,
 * then with null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    /// <summary>
    /// Emf metafile drawer.
    /// </summary>
    internal partial class PathRenderer : GraphicsCallbackBase
    {
        /// <summary>
        /// Play add arc record.
        /// </summary>
        /// <param name="lpData">Add arc record.</param>
        private void PaintArc(IntPtr lpData)
        {
            GraphicsPath glyph = null;
            RectangleF vector = new RectangleF();
            bool flag = false;

            ShapeGeometry record = (ShapeGeometry)ReadStructure(lpData, typeof(ShapeGeometry));
            // The centre below is the midpoint of this device-space box, not of the raw record
            // bounds.
            RectangleF rec = ToDeviceRectangle(Geometry.ToRectangleF(record.Bounds));
            float cx = (rec.Left + rec.Right) / 2f;
            float cy = (rec.Top + rec.Bottom) / 2f;
            PointF pt1 = ToDevicePoint(DevicePoint.ToPointF(record.Start));
            PointF pt2 = ToDevicePoint(DevicePoint.ToPointF(record.End));
            // Both angles are measured from the same centre, so their difference is the arc's
            // extent between the start and end points.
            float startAngle = ComputeAngle(cx, cy, pt1.X, pt1.Y);
            float sweepAngle = ComputeAngle(cx, cy, pt2.X, pt2.Y);
            // The sweep is forced into the range -360 up to but not including 0. For example,
            // start 30 and end 90 give 60, which becomes -300. Start 90 and end 30 give -60, which
            // is kept. Equal points give 0, which becomes -360, a full ellipse.
            sweepAngle -= startAngle;
            if (!(sweepAngle < 0f))
            {
                sweepAngle -= 360f;
            }

            glyph = new GraphicsPath();
            glyph.AddArc(rec, startAngle, sweepAngle);
            // Closing the figure joins the arc's ends with a straight chord, so a fill covers the
            // chord-bounded region.
            glyph.CloseFigure();

            if (this.CurrentState.HasClipPath())
            {
                // Passing false keeps the arc as its own figure instead of joining it to the clip
                // path's last figure; nothing is painted in this branch.
                this.CurrentState.ClipPath().AddPath(glyph, false);
            }
            else
            {
                // The bounds are taken under the current world transform and are reused below for
                // the margin test and both Filter calls.
                vector = glyph.GetBounds(this.GetGraphics().Transform);
                flag = false;
                if (this.renderContext.GetMargins().Count() > 0)
                {
                    // The vertical offset is added to Y before the hit test. A hit skips all
                    // painting of this arc.
                    flag = this.renderContext.GetMargins().HitTest(((double)vector.X), ((double)(this.renderContext.GetVerticalOffset() + vector.Y)), ((double)vector.Width), ((double)vector.Height));
                }

                if (!flag)
                {
                    if (this.clipEnabled)
                    {
                        RectangleF textBounds = glyph.GetBounds(this.GetGraphics().Transform);
                        // Only a vertical band (offset Y and height) on the current page is
                        // searched for text fragments.
                        TextFragment[] fragments = this.renderContext.GetOverlay().Find(((double)(this.renderContext.GetVerticalOffset() + textBounds.Y)), this.renderContext.GetCurrentPage(), ((double)textBounds.Height));
                        this.DrawLineSegments(fragments);
                    }

                    if (this.renderContext.GetWatermark().Count > 0)
                    {
                        TableCell[] rectYInvertArray = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), ((double)vector.X), ((double)(this.renderContext.GetVerticalOffset() + vector.Y)), ((double)vector.Width), ((double)vector.Height));
                        this.DrawCurveSegments(rectYInvertArray);
                    }

                    if (this.renderContext.GetBorder().Count > 0)
                    {
                        TableColumn[] rectYInvalidArray = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), ((double)vector.X), ((double)(this.renderContext.GetVerticalOffset() + vector.Y)), ((double)vector.Width), ((double)vector.Height));
                        this.DrawFillSegments(rectYInvalidArray);
                    }

                    // Fill also needs the context's IsDrawn flag, whereas the outline below
                    // depends only on a pen being present.
                    if (this.CurrentState.FillBrush() != null && this.renderContext.GetIsDrawn())
                    {
                        this.Canvas.FillPath(this.CurrentState.FillBrush(), glyph);
                    }

                    if (this.CurrentState.StrokePen() != null)
                    {
                        this.Canvas.DrawPathOutline(this.CurrentState.StrokePen(), glyph);
                    }

                    // After painting, each helper is called again with null. The curve and fill
                    // calls run even when their Filter calls were skipped.
                    if (this.clipEnabled)
                    {
                        this.DrawLineSegments((TextFragment[])null);
                    }
                    this.DrawCurveSegments((TableCell[])null);
                    this.DrawFillSegments((TableColumn[])null);
                }
            }

            // The path is disposed on both branches, including after being added to a clip path.
            glyph.Dispose();
        }


        /// <summary>
        /// Play pie record.
        /// </summary>
        /// <param name="lpData">Pie record.</param>
        private void PaintPie(IntPtr lpData)
        {
            RectangleF vector = new RectangleF();
            bool flag = false;

            ShapeGeometry record = (ShapeGeometry)ReadStructure(lpData, typeof(ShapeGeometry));
            // Truncate cuts X, Y, Width and Height to integers separately. For example, X 10.7 and
            // width 20.6 become 10 and 20. The centre and the pie therefore use this whole-pixel
            // box.
            Rectangle rec = System.Drawing.Rectangle.Truncate(this.ToDeviceRectangle(Geometry.ToRectangleF(record.Bounds)));
            float cx = (rec.Left + rec.Right) / 2f;
            float cy = (rec.Top + rec.Bottom) / 2f;
            PointF pt1 = this.ToDevicePoint(DevicePoint.ToPointF(record.Start));
            PointF pt2 = this.ToDevicePoint(DevicePoint.ToPointF(record.End));
            float startAngle = ComputeAngle(cx, cy, pt1.X, pt1.Y);
            float sweepAngle = ComputeAngle(cx, cy, pt2.X, pt2.Y);
            sweepAngle -= startAngle;
            // Same sweep rule as arcs: a result of 0 or more is shifted by -360, so the pie is
            // drawn with a negative sweep.
            if (!(sweepAngle < 0f))
            {
                sweepAngle -= 360f;
            }

            if (this.CurrentState.HasClipPath())
            {
                // The pie is added to the clip path, and the method returns without painting.
                this.CurrentState.ClipPath().AddPie(rec, startAngle, sweepAngle);
                return;
            }

            // Unlike arcs, the margin and filter tests use the device rectangle itself rather than
            // bounds under the world transform.
            vector = rec;
            flag = false;
            if (this.renderContext.GetMargins().Count() > 0)
            {
                flag = this.renderContext.GetMargins().HitTest(((double)vector.X), ((double)(this.renderContext.GetVerticalOffset() + vector.Y)), ((double)vector.Width), ((double)vector.Height));
            }

            if (flag)
            {
                return;
            }

            if (this.clipEnabled)
            {
                // The overlay search uses the same integer rectangle's Y and height.
                RectangleF textBounds = rec;
                TextFragment[] fragments = this.renderContext.GetOverlay().Find(((double)(this.renderContext.GetVerticalOffset() + textBounds.Y)), this.renderContext.GetCurrentPage(), ((double)textBounds.Height));
                this.DrawLineSegments(fragments);
            }

            if (this.renderContext.GetWatermark().Count > 0)
            {
                TableCell[] rectYInvertArray = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), ((double)vector.X), ((double)(this.renderContext.GetVerticalOffset() + vector.Y)), ((double)vector.Width), ((double)vector.Height));
                this.DrawCurveSegments(rectYInvertArray);
            }

            if (this.renderContext.GetBorder().Count > 0)
            {
                TableColumn[] rectYInvalidArray = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), ((double)vector.X), ((double)(this.renderContext.GetVerticalOffset() + vector.Y)), ((double)vector.Width), ((double)vector.Height));
                this.DrawFillSegments(rectYInvalidArray);
            }

            if (this.CurrentState.FillBrush() != null && this.renderContext.GetIsDrawn())
            {
                // FillPie receives the integer rectangle fields, and DrawPie below receives the
                // same box cast to RectangleF.
                this.Canvas.FillPie(this.CurrentState.FillBrush(), rec.X, rec.Y, rec.Width, rec.Height, startAngle, sweepAngle);
            }

            if (this.CurrentState.StrokePen() != null)
            {
                this.Canvas.DrawPie(this.CurrentState.StrokePen(), (RectangleF)rec, startAngle, sweepAngle);
            }

            // As with arcs, the helpers are called again with null once painting ends.
            if (this.clipEnabled)
            {
                this.DrawLineSegments((TextFragment[])null);
            }
            this.DrawCurveSegments((TableCell[])null);
            this.DrawFillSegments((TableColumn[])null);
        }
    }
}
