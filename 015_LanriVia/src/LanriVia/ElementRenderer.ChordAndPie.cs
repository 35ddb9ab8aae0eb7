/*
 * Plays back arc and pie records. Each handler reads the record, maps its bounding rectangle and
 * two points from logical to device units, and turns those points into a start angle and a sweep
 * about the rectangle's centre. When the cache holds a path under construction, the shape is added
 * to that clip path and nothing is drawn. Otherwise the ᣍ() handler may take the whole shape. If
 * it does not, overlay regions are rendered, the shape is filled and stroked with the cached brush
 * and pen, and each RenderElements overload is then called again with null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class ElementRenderer : CanvasBase
    {
        /// <summary>
        /// Reads the record at A_0 as ShapeData: ᜀ supplies the bounding rectangle, ᜁ the start
        /// point and ᜂ the end point.
        /// </summary>
        private void DrawArc(nint A_0)
        {
            ShapeData metafileRecord = (ShapeData)this.ReadStructure(A_0, typeof(ShapeData));

            RectangleF rectf = this.LogicalToDeviceRectangle(GeometryHelper.ᜉ(metafileRecord.ᜀ));
            // The centre comes from the device-space rectangle, so both angles are measured in the
            // same units as the rectangle passed to AddArc.
            float cx = (rectf.Left + rectf.Right) / 2f;
            float cy = (rectf.Top + rectf.Bottom) / 2f;

            PointF startPoint = this.LogicalToDevicePoint(PointConverter.ᜂ(metafileRecord.ᜁ));
            PointF endPoint = this.LogicalToDevicePoint(PointConverter.ᜂ(metafileRecord.ᜂ));

            float angle = this.ComputeAngleDegrees(cx, cy, startPoint.X, startPoint.Y);
            float sweepAngle = this.ComputeAngleDegrees(cx, cy, endPoint.X, endPoint.Y);
            sweepAngle = sweepAngle - angle;
            // The sweep is always made negative. Start 30 and end 120 give 90, which becomes 90 -
            // 360 = -270. Start 120 and end 30 give -90, which is kept. Equal angles give 0, which
            // becomes -360, a full ellipse.
            sweepAngle = sweepAngle < 0f ? sweepAngle : sweepAngle - 360f;

            GraphicsPath path = new GraphicsPath();
            path.AddArc(rectf, angle, sweepAngle);
            // CloseFigure joins the arc's two ends with a straight line, so the filled and stroked
            // figure is bounded by that chord.
            path.CloseFigure();

            try
            {
                // While a clip path is being built, the arc joins it as a separate figure (connect
                // is false) and drawing is skipped. The finally block still disposes the local
                // path.
                if (this.GetCache().HasPath())
                {
                    this.GetCache().ClipPath().AddPath(path, false);
                    return;
                }

                // These bounds include the graphics transform, and ᣏ() is added to each Y before
                // the overlay queries below.
                RectangleF bounds = path.GetBounds(this.GetGraphics().Transform);
                bool handled = false;

                if (this.renderContext.ᣍ().ᜁ() > 0)
                {
                    handled = this.renderContext.ᣍ().ᜁ(bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
                }

                // A true result from ᣍ() ends the method here, so no overlays, fill or stroke are
                // issued.
                if (handled)
                    return;

                if (this.clipEnabled)
                {
                    RectangleF boundsNet = path.GetBounds(this.GetGraphics().Transform);
                    ClipRegion[] specialBlocksShading = this.renderContext.ᣇ().ᜁ(this.renderContext.ᣏ() + boundsNet.Y, this.renderContext.ᣃ().ᜅ, boundsNet.Height);
                    this.RenderElements(specialBlocksShading);
                }

                if (this.renderContext.ᣉ().ᜃ() > 0)
                {
                    BandRun[] specialBlocksFillTexture = this.renderContext.ᣉ().ᜂ(this.renderContext.ᣃ().ᜅ, bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
                    this.RenderElements(specialBlocksFillTexture);
                }

                if (this.renderContext.ᣋ().ᜃ() > 0)
                {
                    DecorationRun[] specialBlocksStroke = this.renderContext.ᣋ().ᜂ(this.renderContext.ᣃ().ᜅ, bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
                    this.RenderElements(specialBlocksStroke);
                }

                // A fill needs both a cached brush and ᣧ() returning true. The stroke comes after
                // the fill, so the outline lies on top.
                if (this.GetCache().FillBrush() != null && this.renderContext.ᣧ())
                {
                    this.ᜉ().ឍ(this.GetCache().FillBrush(), path);
                }

                if (this.GetCache().StrokePen() != null)
                {
                    this.ᜉ().ង(this.GetCache().StrokePen(), path);
                }

                if (this.clipEnabled)
                {
                    this.RenderElements((ClipRegion[])null);
                }

                // These null calls run whether or not the matching arrays were rendered above.
                this.RenderElements((BandRun[])null);
                this.RenderElements((DecorationRun[])null);
            }
            finally
            {
                path.Dispose();
            }
        }

        private void DrawPie(nint A_0)
        {
            ShapeData metafileRecord = (ShapeData)this.ReadStructure(A_0, typeof(ShapeData));

            // Truncate drops the fractional part of each coordinate, so the centre, angles, bounds
            // and drawing all use integer values.
            Rectangle rect = Rectangle.Truncate(this.LogicalToDeviceRectangle(GeometryHelper.ᜉ(metafileRecord.ᜀ)));
            float cx = (rect.Left + rect.Right) / 2f;
            float cy = (rect.Top + rect.Bottom) / 2f;

            PointF startPoint = this.LogicalToDevicePoint(PointConverter.ᜂ(metafileRecord.ᜁ));
            PointF endPoint = this.LogicalToDevicePoint(PointConverter.ᜂ(metafileRecord.ᜂ));

            float angle = this.ComputeAngleDegrees(cx, cy, startPoint.X, startPoint.Y);
            float sweepAngle = this.ComputeAngleDegrees(cx, cy, endPoint.X, endPoint.Y);
            sweepAngle = sweepAngle - angle;
            sweepAngle = sweepAngle < 0f ? sweepAngle : sweepAngle - 360f;

            // No GraphicsPath is created here, so nothing needs disposing. The pie goes straight
            // into the clip path when one is being built.
            if (this.GetCache().HasPath())
            {
                this.GetCache().ClipPath().AddPie(rect, angle, sweepAngle);
                return;
            }

            // These bounds come from the untransformed rectangle, while DrawArc applies the
            // graphics transform to its bounds.
            RectangleF bounds = (RectangleF)rect;
            bool handled = false;

            if (this.renderContext.ᣍ().ᜁ() > 0)
            {
                handled = this.renderContext.ᣍ().ᜁ(bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
            }

            if (handled)
                return;

            if (this.clipEnabled)
            {
                RectangleF boundsNet = (RectangleF)rect;
                ClipRegion[] specialBlocksShading = this.renderContext.ᣇ().ᜁ(this.renderContext.ᣏ() + boundsNet.Y, this.renderContext.ᣃ().ᜅ, boundsNet.Height);
                this.RenderElements(specialBlocksShading);
            }

            if (this.renderContext.ᣉ().ᜃ() > 0)
            {
                BandRun[] specialBlocksFillTexture = this.renderContext.ᣉ().ᜂ(this.renderContext.ᣃ().ᜅ, bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
                this.RenderElements(specialBlocksFillTexture);
            }

            if (this.renderContext.ᣋ().ᜃ() > 0)
            {
                DecorationRun[] specialBlocksStroke = this.renderContext.ᣋ().ᜂ(this.renderContext.ᣃ().ᜅ, bounds.X, this.renderContext.ᣏ() + bounds.Y, bounds.Width, bounds.Height);
                this.RenderElements(specialBlocksStroke);
            }

            if (this.GetCache().FillBrush() != null && this.renderContext.ᣧ())
            {
                // Fill and stroke receive the same truncated rectangle and angles, keeping the
                // outline aligned with the interior.
                this.ᜉ().ណ(this.GetCache().FillBrush(), rect.X, rect.Y, rect.Width, rect.Height, angle, sweepAngle);
            }

            if (this.GetCache().StrokePen() != null)
            {
                this.ᜉ().ឆ(this.GetCache().StrokePen(), (RectangleF)rect, angle, sweepAngle);
            }

            if (this.clipEnabled)
            {
                this.RenderElements((ClipRegion[])null);
            }

            this.RenderElements((BandRun[])null);
            this.RenderElements((DecorationRun[])null);
        }
    }
}
