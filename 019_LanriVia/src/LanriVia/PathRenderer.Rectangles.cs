/*
 * Draws the rectangle and rounded-rectangle records of a recorded drawing stream onto the canvas,
 * or adds them to the clip path under construction. Each method reads its record structure from
 * the record pointer and converts the bounds to device units. If the current state is building a
 * clip path, the shape only joins that path. Otherwise a shape whose bounds fall on a margin
 * region is skipped. Shapes that are drawn have any matching overlay, watermark and border
 * segments drawn just before them. After the shape, each of those three draw methods is called
 * again with null.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class PathRenderer : GraphicsCallbackBase
    {
        #region Private Methods

        /// <summary>
        /// Handles a rectangle record: an optional fill (possibly inset), then an optional outline
        /// on the original device rectangle.
        /// </summary>
        private void EmitRectangles(nint recordPointer)
        {
            ElementInfo element = (ElementInfo)this.ReadStructure(recordPointer, typeof(ElementInfo));
            RectangleF rect = this.ToDeviceRectangle(Geometry.ToRectangleF(element.Bounds));
            // Keeps the un-inset device rectangle so the stroke below is not shrunk by the fill
            // tolerance.
            RectangleF deviceRect = rect;

            // While a clip path is being built, the rectangle only extends that path and neither
            // fill nor stroke runs.
            if (this.CurrentState.HasClipPath())
            {
                this.CurrentState.ClipPath().AddRectangle(rect);
                return;
            }

            if (this.CurrentState.FillBrush() != null)
            {
                if (this.renderContext != null)
                {
                    // Tolerance is one logical unit in device pixels times the context's fit
                    // factor, e.g. ToDeviceWidth(1)=2 and FitTolerance=0.5 give hTol=1.
                    float hTol = this.ToDeviceWidth(1.0f) * this.renderContext.FitTolerance();
                    float vTol = this.ToDeviceHeight(1.0f) * this.renderContext.FitTolerance();
                    // The fill is inset only if the rectangle is wider and taller than both
                    // tolerances together, so the size never drops to zero or below. A 10-wide
                    // rectangle with hTol=1 becomes 8 wide, starting 1 further right.
                    if (rect.Width > 2.0f * hTol && rect.Height > 2.0f * vTol)
                    {
                        rect = new RectangleF(rect.Left + hTol, rect.Top + vTol, rect.Width - 2.0f * hTol, rect.Height - 2.0f * vTol);
                    }
                }

                RectangleF[] fillRects = new RectangleF[] { rect };
                // A null context counts as filling the whole page.
                bool fillWholePage = this.renderContext == null || this.renderContext.FillsWholePage();
                // Whether the record's logical bounds exactly match the page. This is checked
                // against the options' page size when clipping is enabled, and against the
                // painter's layout box otherwise.
                bool coversPage = false;

                if (this.clipEnabled)
                {
                    if (this.renderContext.GetOptions() != null
                        && element.Bounds.Width() == this.renderContext.GetOptions().PageSize.Width
                        && element.Bounds.Height() == this.renderContext.GetOptions().PageSize.Height)
                    {
                        coversPage = true;
                    }
                }
                else
                {
                    BrushedImagePainter painter = this.Canvas as BrushedImagePainter;
                    BitmapData2 bitmap = null;
                    if (painter != null)
                    {
                        bitmap = painter.Renderer().Layout;
                    }

                    // The box size is truncated to int before comparing, so a box of 612.7 matches
                    // bounds 612 wide.
                    if (bitmap != null
                        && element.Bounds.Width() == (int)bitmap.GetBoxSize().Width
                        && element.Bounds.Height() == (int)bitmap.GetBoxSize().Height)
                    {
                        coversPage = true;
                    }
                }

                // The fill is dropped only when the context says not to fill the whole page and
                // this rectangle is exactly page-sized.
                if (fillWholePage || !coversPage)
                {
                    bool hidden = false;
                    if (this.renderContext != null && this.renderContext.GetMargins().Count() > 0)
                    {
                        // Margin hit tests use page-relative Y, which is the device Y plus the
                        // context's vertical offset. The fill uses the possibly inset rectangle
                        // here.
                        hidden = this.renderContext.GetMargins().HitTest(rect.X, this.renderContext.GetVerticalOffset() + rect.Y, rect.Width, rect.Height);
                    }

                    if (!hidden)
                    {
                        if (this.clipEnabled)
                        {
                            // Overlay fragments are looked up by vertical span on the current page
                            // only, so X and width play no part.
                            TextFragment[] ASourceLayerRectPointsPercent = this.renderContext.GetOverlay().Find(this.renderContext.GetVerticalOffset() + rect.Y, this.renderContext.GetCurrentPage(), rect.Height);
                            this.DrawLineSegments(ASourceLayerRectPointsPercent);
                        }

                        if (this.renderContext != null && this.renderContext.GetWatermark().Count > 0)
                        {
                            TableCell[] ABrushParams = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), rect.X, this.renderContext.GetVerticalOffset() + rect.Y, rect.Width, rect.Height);
                            this.DrawCurveSegments(ABrushParams);
                        }

                        if (this.renderContext != null && this.renderContext.GetBorder().Count > 0)
                        {
                            TableColumn[] AFillContent = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), rect.X, this.renderContext.GetVerticalOffset() + rect.Y, rect.Width, rect.Height);
                            this.DrawFillSegments(AFillContent);
                        }

                        // With no context the fill always happens; otherwise the context's drawn
                        // flag decides.
                        if (this.renderContext == null || this.renderContext.GetIsDrawn())
                        {
                            this.Canvas.FillRectangles(this.CurrentState.FillBrush(), fillRects);
                        }

                        // These trailing null calls come after the shape, in the same order as the
                        // lookups made before it.
                        if (this.clipEnabled)
                        {
                            this.DrawLineSegments(null);
                        }

                        this.DrawCurveSegments(null);
                        this.DrawFillSegments(null);
                    }
                }
            }

            if (this.CurrentState.StrokePen() != null)
            {
                // Restores the original device rectangle, as the fill branch may have inset rect.
                rect = deviceRect;
                RectangleF[] strokeRects = new RectangleF[] { rect };
                // The stroke's margin, watermark and border queries use the full rectangle, not
                // the inset fill area.
                RectangleF strokeBounds = rect;
                bool hidden = false;
                if (this.renderContext != null && this.renderContext.GetMargins().Count() > 0)
                {
                    hidden = this.renderContext.GetMargins().HitTest(strokeBounds.X, this.renderContext.GetVerticalOffset() + strokeBounds.Y, strokeBounds.Width, strokeBounds.Height);
                }

                if (!hidden)
                {
                    if (this.clipEnabled)
                    {
                        TextFragment[] ASourceLayerRectPointsPercent = this.renderContext.GetOverlay().Find(this.renderContext.GetVerticalOffset() + rect.Y, this.renderContext.GetCurrentPage(), rect.Height);
                        this.DrawLineSegments(ASourceLayerRectPointsPercent);
                    }

                    if (this.renderContext != null && this.renderContext.GetWatermark().Count > 0)
                    {
                        TableCell[] ABrushParams = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), strokeBounds.X, this.renderContext.GetVerticalOffset() + strokeBounds.Y, strokeBounds.Width, strokeBounds.Height);
                        this.DrawCurveSegments(ABrushParams);
                    }

                    if (this.renderContext != null && this.renderContext.GetBorder().Count > 0)
                    {
                        TableColumn[] AFillContent = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), strokeBounds.X, this.renderContext.GetVerticalOffset() + strokeBounds.Y, strokeBounds.Width, strokeBounds.Height);
                        this.DrawFillSegments(AFillContent);
                    }

                    // The outline is drawn even when the fill above was skipped as page-sized,
                    // since that check applies only to filling.
                    this.Canvas.DrawRectangles(this.CurrentState.StrokePen(), strokeRects);

                    if (this.clipEnabled)
                    {
                        this.DrawLineSegments(null);
                    }

                    this.DrawCurveSegments(null);
                    this.DrawFillSegments(null);
                }
            }
        }

        /// <summary>
        /// Builds a rounded rectangle from a record, then either adds it to the clip path or draws
        /// it.
        /// </summary>
        private void EmitPath(nint recordPointer)
        {
            RoundedShape shape = (RoundedShape)this.ReadStructure(recordPointer, typeof(RoundedShape));
            // Corner holds the full width and height of the corner ellipse, so the radius is half
            // of each. These are converted to device units separately.
            float radiusX = shape.Corner.Width / 2.0f;
            float radiusY = shape.Corner.Height / 2.0f;
            RectangleF bounds = Geometry.ToRectangleF(shape.Bounds);
            GraphicsPath graphicsPath = new GraphicsPath();
            radiusX = this.ToDeviceWidth(radiusX);
            radiusY = this.ToDeviceHeight(radiusY);
            bounds = this.ToDeviceRectangle(bounds);

            // The outline runs clockwise from the bottom of the left edge, alternating straight
            // edges and quarter arcs. For bounds (0,0,100,50) with a 20x10 corner, the first line
            // runs from (0,45) to (0,5), and the first arc fits the box (0,0,20,10).
            graphicsPath.AddLine(bounds.X, bounds.Bottom - radiusY, bounds.X, bounds.Y + radiusY);
            RectangleF cornerRect = RectangleF.Empty;
            cornerRect.Location = bounds.Location;
            // The arc box takes the full corner size in device units, twice the radii used to trim
            // the straight edges, so each quarter arc joins the ends of both lines.
            cornerRect.Width = this.ToDeviceWidth((float)shape.Corner.Width);
            cornerRect.Height = this.ToDeviceHeight((float)shape.Corner.Height);
            // Sweeping from 180 to 270 degrees turns from the left edge onto the top edge. The
            // other corners start at -90, 0 and 90.
            graphicsPath.AddArc(cornerRect, 180.0f, 90.0f);

            graphicsPath.AddLine(bounds.X + radiusX, bounds.Y, bounds.Right - radiusX, bounds.Y);
            // The same arc box is moved to each corner in turn, top-right, bottom-right and then
            // bottom-left, keeping its size.
            cornerRect.X = bounds.Right - cornerRect.Width;
            cornerRect.Y = bounds.Y;
            graphicsPath.AddArc(cornerRect, -90.0f, 90.0f);

            graphicsPath.AddLine(bounds.Right, bounds.Y + radiusY, bounds.Right, bounds.Bottom - radiusY);
            cornerRect.X = bounds.Right - cornerRect.Width;
            cornerRect.Y = bounds.Bottom - cornerRect.Height;
            graphicsPath.AddArc(cornerRect, 0.0f, 90.0f);

            graphicsPath.AddLine(bounds.Right - radiusX, bounds.Bottom, bounds.X + radiusX, bounds.Bottom);
            cornerRect.X = bounds.X;
            cornerRect.Y = bounds.Bottom - cornerRect.Height;
            graphicsPath.AddArc(cornerRect, 90.0f, 90.0f);
            // Closing the figure joins the last arc back to the start of the left edge.
            graphicsPath.CloseFigure();

            if (this.CurrentState.HasClipPath())
            {
                // Passing false keeps the rounded shape as its own figure rather than linking it
                // to the clip path's last figure.
                this.CurrentState.ClipPath().AddPath(graphicsPath, false);
            }
            else
            {
                // Bounds are measured through the current Graphics transform, so margin, watermark
                // and border tests use transformed coordinates.
                RectangleF pathBounds = graphicsPath.GetBounds(this.GetGraphics().Transform);
                bool hidden = false;
                if (this.renderContext.GetMargins().Count() > 0)
                {
                    hidden = this.renderContext.GetMargins().HitTest(pathBounds.X, this.renderContext.GetVerticalOffset() + pathBounds.Y, pathBounds.Width, pathBounds.Height);
                }

                if (!hidden)
                {
                    if (this.clipEnabled)
                    {
                        RectangleF lineBounds = graphicsPath.GetBounds(this.GetGraphics().Transform);
                        TextFragment[] ASourceLayerRectPointsPercent = this.renderContext.GetOverlay().Find(this.renderContext.GetVerticalOffset() + lineBounds.Y, this.renderContext.GetCurrentPage(), lineBounds.Height);
                        this.DrawLineSegments(ASourceLayerRectPointsPercent);
                    }

                    if (this.renderContext.GetWatermark().Count > 0)
                    {
                        TableCell[] ABrushParams = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), pathBounds.X, this.renderContext.GetVerticalOffset() + pathBounds.Y, pathBounds.Width, pathBounds.Height);
                        this.DrawCurveSegments(ABrushParams);
                    }

                    if (this.renderContext.GetBorder().Count > 0)
                    {
                        TableColumn[] AFillContent = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), pathBounds.X, this.renderContext.GetVerticalOffset() + pathBounds.Y, pathBounds.Width, pathBounds.Height);
                        this.DrawFillSegments(AFillContent);
                    }

                    // Unlike the rectangle case, there is no tolerance inset and no page-size
                    // check, but the drawn flag still gates the fill.
                    if (this.CurrentState.FillBrush() != null && this.renderContext.GetIsDrawn())
                    {
                        this.Canvas.FillPath(this.CurrentState.FillBrush(), graphicsPath);
                    }

                    // The stroke comes after the fill so the outline lies on top of it.
                    if (this.CurrentState.StrokePen() != null)
                    {
                        this.Canvas.DrawPathOutline(this.CurrentState.StrokePen(), graphicsPath);
                    }

                    if (this.clipEnabled)
                    {
                        this.DrawLineSegments(null);
                    }

                    this.DrawCurveSegments(null);
                    this.DrawFillSegments(null);
                }
            }

            // The temporary path is disposed on both branches, including after it has been added
            // to the clip path.
            graphicsPath.Dispose();
        }

        #endregion
    }
}
