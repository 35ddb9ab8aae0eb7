using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace LanriVia
{
    internal partial class PathRenderer : GraphicsCallbackBase
    {
        /// <summary>
        /// Ellipse record: with an active clip path the ellipse only extends that clip; otherwise
        /// its bounding box is filled and outlined as a rectangle, not as an ellipse.
        /// </summary>
        private void PaintShape(nint recordPointer)
        {
            Type typeFromHandle = typeof(ElementInfo);
            ElementInfo info = (ElementInfo)ReadStructure(recordPointer, typeFromHandle);
            RectangleF rectf = ToDeviceRectangle(Geometry.ᜉ(info.ᜀ));
            if (ᜇ().HasClipPath())
            {
                // Returning here means nothing is painted and no regions are marked for a shape
                // that only feeds the clip.
                ᜇ().ClipPath().AddEllipse(rectf);
                return;
            }
            RectangleF rectangleF = rectf;
            bool flag = false;
            if (renderContext.ᠵ().ᜁ() > 0)
            {
                // The vertical offset from renderContext.ᠷ() is added only to Y, so the test works
                // in shifted coordinates while drawing still uses rectf.
                flag = renderContext.ᠵ().ᜁ(rectangleF.X, renderContext.ᠷ() + rectangleF.Y, rectangleF.Width, rectangleF.Height);
            }
            // When that check reports a hit, the shape is skipped entirely, before any region
            // arrays are set.
            if (flag)
            {
                return;
            }
            if (clipEnabled)
            {
                TextFragment[] array = renderContext.ᠯ().ᜁ(renderContext.ᠷ() + rectf.Y, renderContext.ᠫ().ᜅ, rectf.Height);
                DrawLineSegments(array);
            }
            if (renderContext.ᠱ().ᜃ() > 0)
            {
                TableCell[] array2 = renderContext.ᠱ().ᜂ(renderContext.ᠫ().ᜅ, rectangleF.X, renderContext.ᠷ() + rectangleF.Y, rectangleF.Width, rectangleF.Height);
                DrawCurveSegments(array2);
            }
            if (renderContext.ᠳ().ᜃ() > 0)
            {
                TableColumn[] array3 = renderContext.ᠳ().ᜂ(renderContext.ᠫ().ᜅ, rectangleF.X, renderContext.ᠷ() + rectangleF.Y, rectangleF.Width, rectangleF.Height);
                DrawFillSegments(array3);
            }
            // Fill needs both a brush and renderContext.ᡏ(); the outline needs only a pen.
            if (ᜇ().FillBrush() != null && renderContext.ᡏ())
            {
                Canvas().FillRectangle(ᜇ().FillBrush(), rectf);
            }
            if (ᜇ().StrokePen() != null)
            {
                Canvas().DrawRectangle(ᜇ().StrokePen(), rectf);
            }
            // Region arrays are reset to null after painting so later records do not inherit them;
            // the text reset pairs with the clipEnabled set above.
            if (clipEnabled)
            {
                DrawLineSegments(null);
            }
            DrawCurveSegments(null);
            DrawFillSegments(null);
        }

        /// <summary>
        /// Paints a white background over the page size when clipEnabled is set, or over the target
        /// bitmap otherwise; a null renderContext passes the first check.
        /// </summary>
        private void PaintOverlay()
        {
            RectangleF rectangleF = default(RectangleF);
            bool flag = default(bool);
            BrushedImagePainter painter = default(BrushedImagePainter);
            BitmapData2 bitmapData = default(BitmapData2);
            if (renderContext != null && !renderContext.ᡋ())
            {
                return;
            }
            rectangleF = RectangleF.Empty;
            flag = false;
            if (clipEnabled)
            {
                if (renderContext.ᠫ() != null)
                {
                    rectangleF = new RectangleF(0f, 0f, (float)renderContext.ᠫ().ᜄ.Width, (float)renderContext.ᠫ().ᜄ.Height);
                    flag = true;
                }
            }
            else
            {
                painter = Canvas() as BrushedImagePainter;
                bitmapData = null;
                if (painter != null)
                {
                    bitmapData = painter.Renderer().aeg();
                }
                if (bitmapData != null)
                {
                    float width = bitmapData.__na14ae493ffdb45742fa501f5().Width;
                    float height = bitmapData.__na14ae493ffdb45742fa501f5().Height;
                    rectangleF = new RectangleF(0f, 0f, width, height);
                    flag = true;
                }
            }
            // No size found (no page info, or the canvas has no bitmap) means nothing is painted.
            if (!flag)
            {
                return;
            }
            if (clipEnabled)
            {
                TextFragment[] array = renderContext.ᠯ().ᜁ(renderContext.ᠷ() + rectangleF.Y, renderContext.ᠫ().ᜅ, rectangleF.Height);
                DrawLineSegments(array);
            }
            if (renderContext.ᠱ().ᜃ() > 0)
            {
                TableCell[] array2 = renderContext.ᠱ().ᜂ(renderContext.ᠫ().ᜅ, rectangleF.X, renderContext.ᠷ() + rectangleF.Y, rectangleF.Width, rectangleF.Height);
                DrawCurveSegments(array2);
            }
            if (renderContext.ᠳ().ᜃ() > 0)
            {
                TableColumn[] array3 = renderContext.ᠳ().ᜂ(renderContext.ᠫ().ᜅ, rectangleF.X, renderContext.ᠷ() + rectangleF.Y, rectangleF.Width, rectangleF.Height);
                DrawFillSegments(array3);
            }
            // The brush is created per call and disposed in finally, even if the fill throws.
            SolidBrush solidBrush = new SolidBrush(Color.White);
            try
            {
                Canvas().FillRectangles(solidBrush, new RectangleF[] { rectangleF });
            }
            finally
            {
                solidBrush.Dispose();
            }
            if (clipEnabled)
            {
                DrawLineSegments(null);
            }
            DrawCurveSegments(null);
            DrawFillSegments(null);
        }
    }
}
