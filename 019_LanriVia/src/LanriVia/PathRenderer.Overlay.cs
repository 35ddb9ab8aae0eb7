/*
 * Paints ellipse records and a white overlay rectangle. Both methods share one order of steps.
 * They take a rectangle, ask renderContext for overlay fragments, watermark cells and border
 * columns near it on the current page, and pass those to DrawLineSegments, DrawCurveSegments and
 * DrawFillSegments. They then draw, and finally call the same three methods with null. The shared
 * state they read is CurrentState, Canvas, clipEnabled and renderContext.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace LanriVia
{
    internal partial class PathRenderer : GraphicsCallbackBase
    {
        /// <summary>
        /// Ellipse record: with an active clip path the ellipse only extends that clip; otherwise
        /// the ellipse inside its bounding box is filled and outlined.
        /// </summary>
        private void PaintShape(nint recordPointer)
        {
            Type typeFromHandle = typeof(ElementInfo);
            // The record at the pointer is read as ElementInfo, and its Bounds are converted to a
            // RectangleF in device coordinates.
            ElementInfo info = (ElementInfo)ReadStructure(recordPointer, typeFromHandle);
            RectangleF rectf = ToDeviceRectangle(Geometry.ToRectangleF(info.Bounds));
            // While a clip path is active the ellipse only grows that path, so margins, segments
            // and painting are all skipped.
            if (CurrentState.HasClipPath())
            {
                CurrentState.ClipPath().AddEllipse(rectf);
                return;
            }
            RectangleF rectangleF = rectf;
            bool flag = false;
            // The hit test runs only when margins exist, and a hit makes the method return before
            // any segment method is called.
            if (renderContext.GetMargins().Count() > 0)
            {
                // The vertical offset from renderContext.GetVerticalOffset() is added only to Y, so the test works
                // in shifted coordinates while drawing still uses rectf.
                flag = renderContext.GetMargins().HitTest(rectangleF.X, renderContext.GetVerticalOffset() + rectangleF.Y, rectangleF.Width, rectangleF.Height);
            }
            if (flag)
            {
                // Returning here is fine because no Draw*Segments call has been made yet, so none
                // needs its null counterpart.
                return;
            }
            if (clipEnabled)
            {
                // Find takes only the shifted Y and the height, not X or width, and is queried
                // only when clipEnabled is set.
                TextFragment[] array = renderContext.GetOverlay().Find(renderContext.GetVerticalOffset() + rectf.Y, renderContext.GetCurrentPage(), rectf.Height);
                DrawLineSegments(array);
            }
            if (renderContext.GetWatermark().Count > 0)
            {
                // Watermark cells are filtered by current page and by the rectangle shifted down
                // by the vertical offset.
                TableCell[] array2 = renderContext.GetWatermark().Filter(renderContext.GetCurrentPage(), rectangleF.X, renderContext.GetVerticalOffset() + rectangleF.Y, rectangleF.Width, rectangleF.Height);
                DrawCurveSegments(array2);
            }
            if (renderContext.GetBorder().Count > 0)
            {
                TableColumn[] array3 = renderContext.GetBorder().Filter(renderContext.GetCurrentPage(), rectangleF.X, renderContext.GetVerticalOffset() + rectangleF.Y, rectangleF.Width, rectangleF.Height);
                DrawFillSegments(array3);
            }
            // Fill needs both a brush and renderContext.GetIsDrawn(); the outline needs only a pen.
            if (CurrentState.FillBrush() != null && renderContext.GetIsDrawn())
            {
                Canvas.FillEllipse(CurrentState.FillBrush(), rectf);
            }
            // The outline is drawn after the fill, so it stays visible on top of it.
            if (CurrentState.StrokePen() != null)
            {
                Canvas.DrawEllipse(CurrentState.StrokePen(), rectf);
            }
            if (clipEnabled)
            {
                // The null call is gated by clipEnabled, the same as the earlier call, so the two
                // stay paired.
                DrawLineSegments(null);
            }
            // These null calls happen even when the earlier Filter calls were skipped because the
            // collection was empty.
            DrawCurveSegments(null);
            DrawFillSegments(null);
        }

        /// <summary>
        /// Fills the whole drawable area white. The area is the page size when clipEnabled is set,
        /// and otherwise the box size of the canvas bitmap layout.
        /// </summary>
        private void PaintOverlay()
        {
            RectangleF rectangleF = default(RectangleF);
            bool flag = default(bool);
            BrushedImagePainter painter = default(BrushedImagePainter);
            BitmapData2 bitmapData = default(BitmapData2);
            // The early return happens only when a context exists and reports no overlay; a null
            // context falls through.
            if (renderContext != null && !renderContext.HasOverlay())
            {
                return;
            }
            rectangleF = RectangleF.Empty;
            flag = false;
            if (clipEnabled)
            {
                if (renderContext.GetOptions() != null)
                {
                    // For a 612 by 792 page this gives the rectangle (0, 0, 612, 792).
                    rectangleF = new RectangleF(0f, 0f, (float)renderContext.GetOptions().PageSize.Width, (float)renderContext.GetOptions().PageSize.Height);
                    flag = true;
                }
            }
            else
            {
                // The area is found only if the canvas is a BrushedImagePainter whose renderer has
                // a non-null Layout.
                painter = Canvas as BrushedImagePainter;
                bitmapData = null;
                if (painter != null)
                {
                    bitmapData = painter.Renderer().Layout;
                }
                if (bitmapData != null)
                {
                    float width = bitmapData.GetBoxSize().Width;
                    float height = bitmapData.GetBoxSize().Height;
                    rectangleF = new RectangleF(0f, 0f, width, height);
                    flag = true;
                }
            }
            if (!flag)
            {
                // Without an area nothing is queried or drawn.
                return;
            }
            if (clipEnabled)
            {
                // Since the rectangle's Y is 0, the query starts exactly at the vertical offset.
                TextFragment[] array = renderContext.GetOverlay().Find(renderContext.GetVerticalOffset() + rectangleF.Y, renderContext.GetCurrentPage(), rectangleF.Height);
                DrawLineSegments(array);
            }
            if (renderContext != null && renderContext.GetWatermark().Count > 0)
            {
                TableCell[] array2 = renderContext.GetWatermark().Filter(renderContext.GetCurrentPage(), rectangleF.X, renderContext.GetVerticalOffset() + rectangleF.Y, rectangleF.Width, rectangleF.Height);
                DrawCurveSegments(array2);
            }
            if (renderContext != null && renderContext.GetBorder().Count > 0)
            {
                TableColumn[] array3 = renderContext.GetBorder().Filter(renderContext.GetCurrentPage(), rectangleF.X, renderContext.GetVerticalOffset() + rectangleF.Y, rectangleF.Width, rectangleF.Height);
                DrawFillSegments(array3);
            }
            SolidBrush solidBrush = new SolidBrush(Color.White);
            try
            {
                // The brush is disposed in the finally block even if FillRectangles throws.
                Canvas.FillRectangles(solidBrush, new RectangleF[] { rectangleF });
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
