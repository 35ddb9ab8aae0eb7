/*
 * Draws an ellipse for ShapeRenderer and paints a white background rectangle. Each method first
 * works out a destination rectangle. Before painting, it sets on the renderer the border segments
 * (only when clipEnabled), background layers and cells that the render context reports for that
 * rectangle, with the page offset added to Y. After painting it sets them back to null. DrawShape
 * only adds the ellipse to the path while a path is open, and it returns early when skip regions
 * cover the area. PaintHighlight takes its rectangle from the page size when clipEnabled,
 * otherwise from the root node of a PathRenderer canvas's current section.
 */
using System;
using System.Drawing;

namespace LanriVia
{

    /// <summary>
    /// Shape renderer
    /// </summary>
    internal partial class ShapeRenderer : RendererBase
    {
        /// <summary>
        /// Draws an ellipse shape
        /// </summary>
        /// <param name="data">The shape data</param>
        private void DrawShape(IntPtr data)
        {
            // The shape record behind the pointer is read as a ShapeInfo, and its Bounds are
            // transformed before being used as the ellipse's rectangle.
            ShapeInfo shapeInfo = (ShapeInfo)this.GetDataAsObject(data, typeof(ShapeInfo));
            RectangleF destRect = this.TransformRectangle(PointData.ToRectangleF(shapeInfo.Bounds));

            //while a path is being built the ellipse only goes into the path
            if (this.GetGraphicsState().IsPathOpen())
            {
                // Returning here skips the skip-region test, the context setup and all painting
                // for this call.
                this.GetGraphicsState().GetPath().AddEllipse(destRect);
                return;
            }

            RectangleF areaRect = destRect;
            bool isSkipped = false;

            // Coverage is tested in page terms: with a page offset of 500 and a rectangle Y of 20,
            // the test uses Y = 520 with the same X, width and height.
            if (this.renderContext.GetSkipRegions().Count() > 0)
            {
                isSkipped = this.renderContext.GetSkipRegions().Covers((double)areaRect.X,
                    (double)(this.renderContext.GetPageOffsetY() + areaRect.Y),
                    (double)areaRect.Width, (double)areaRect.Height);
            }

            // Nothing has been set on the renderer yet, so this early return leaves nothing to
            // clear.
            if (isSkipped)
                return;

            if (clipEnabled)
            {
                RectangleF clipRect = destRect;
                // Segments are looked up by offset Y, page number and height and stay set only
                // until the cleanup after painting.
                BorderSegment[] segments = this.renderContext.GetBorderLayout().GetSegments(
                    (double)(this.renderContext.GetPageOffsetY() + clipRect.Y),
                    this.renderContext.GetPageInfo().PageNumber, (double)clipRect.Height);
                this.SetBorderSegments(segments);
            }

            if (this.renderContext.GetBackgroundLayers().Count() > 0)
            {
                BackgroundLayer[] layers = this.renderContext.GetBackgroundLayers().GetLayers(
                    this.renderContext.GetPageInfo().PageNumber, (double)areaRect.X,
                    (double)(this.renderContext.GetPageOffsetY() + areaRect.Y),
                    (double)areaRect.Width, (double)areaRect.Height);
                this.SetBackgroundLayers(layers);
            }

            if (this.renderContext.GetCellLayout().Count() > 0)
            {
                Cell[] cells = this.renderContext.GetCellLayout().GetCells(
                    this.renderContext.GetPageInfo().PageNumber, (double)areaRect.X,
                    (double)(this.renderContext.GetPageOffsetY() + areaRect.Y),
                    (double)areaRect.Width, (double)areaRect.Height);
                this.SetCells(cells);
            }

            //fill
            if (this.GetGraphicsState().GetBrush() != null && this.renderContext.IsFillEnabled())
            {
                // Fill runs before the outline, so the pen stroke lands on top of the filled
                // interior.
                this.GetCanvas().FillEllipse(this.GetGraphicsState().GetBrush(), destRect);
            }

            //outline
            if (this.GetGraphicsState().GetPen() != null)
            {
                this.GetCanvas().DrawEllipse(this.GetGraphicsState().GetPen(), destRect);
            }

            if (clipEnabled)
            {
                // Border segments are cleared only under the same clipEnabled test that set them,
                // while layers and cells are always reset so they do not carry over to the next
                // drawing call.
                this.SetBorderSegments((BorderSegment[])null);
            }

            this.SetBackgroundLayers((BackgroundLayer[])null);
            this.SetCells((Cell[])null);
        }

        /// <summary>
        /// Paints the background area white
        /// </summary>
        private void PaintHighlight()
        {
            // This returns only when a context exists and it reports that no background should be
            // painted.
            if (this.renderContext != null && !this.renderContext.ShouldPaintBackground())
                return;

            RectangleF destRect = RectangleF.Empty;
            bool hasArea = false;

            if (clipEnabled)
            {
                if (this.renderContext.GetPageInfo() != null)
                {
                    // With clipping on, the rectangle spans the whole page from the origin, e.g. a
                    // 600 by 800 page gives (0, 0, 600, 800).
                    destRect = new RectangleF(0f, 0f, (float)this.renderContext.GetPageInfo().PageSize.Width,
                        (float)this.renderContext.GetPageInfo().PageSize.Height);
                    hasArea = true;
                }
            }
            else
            {
                // Without clipping, a size is found only when the canvas is a PathRenderer whose
                // current section has a root node.
                PathRenderer pathRenderer = (object)this.GetCanvas() as PathRenderer;
                ElementNode rootNode = null;

                if (pathRenderer != null)
                {
                    rootNode = pathRenderer.CurrentSection().GetRootNode();
                }

                if (rootNode != null)
                {
                    SizeF nodeSize = rootNode.GetSize();
                    destRect = new RectangleF(0f, 0f, nodeSize.Width, rootNode.GetSize().Height);
                    hasArea = true;
                }
            }

            // If neither source gave a rectangle, nothing is painted and nothing has been set on
            // the renderer.
            if (!hasArea)
                return;

            if (clipEnabled)
            {
                BorderSegment[] segments = this.renderContext.GetBorderLayout().GetSegments(
                    (double)(this.renderContext.GetPageOffsetY() + destRect.Y),
                    this.renderContext.GetPageInfo().PageNumber, (double)destRect.Height);
                this.SetBorderSegments(segments);
            }

            if (this.renderContext.GetBackgroundLayers().Count() > 0)
            {
                BackgroundLayer[] layers = this.renderContext.GetBackgroundLayers().GetLayers(
                    this.renderContext.GetPageInfo().PageNumber, (double)destRect.X,
                    (double)(this.renderContext.GetPageOffsetY() + destRect.Y),
                    (double)destRect.Width, (double)destRect.Height);
                this.SetBackgroundLayers(layers);
            }

            if (this.renderContext.GetCellLayout().Count() > 0)
            {
                Cell[] cells = this.renderContext.GetCellLayout().GetCells(
                    this.renderContext.GetPageInfo().PageNumber, (double)destRect.X,
                    (double)(this.renderContext.GetPageOffsetY() + destRect.Y),
                    (double)destRect.Width, (double)destRect.Height);
                this.SetCells(cells);
            }

            // The brush is disposed in finally, so it is released even if FillRectangles throws.
            SolidBrush whiteBrush = new SolidBrush(Color.White);
            try
            {
                this.GetCanvas().FillRectangles(whiteBrush, new RectangleF[] { destRect });
            }
            finally
            {
                whiteBrush.Dispose();
            }

            if (clipEnabled)
            {
                this.SetBorderSegments((BorderSegment[])null);
            }

            // This is the same reset as in DrawShape, so these lookups apply only to this one
            // fill.
            this.SetBackgroundLayers((BackgroundLayer[])null);
            this.SetCells((Cell[])null);
        }
    }
}
