/*
 * Provides the text and image helpers that the record handlers call. Font metrics come from GDI's
 * GetOutlineTextMetrics, using a scratch 1x1 bitmap as the device context. A StringFormat and a
 * starting point are derived from the state's text alignment flags. Glyph or string text is then
 * drawn on the Canvas, optionally rotated about the layout origin. DrawImageRegionDetailed builds
 * a bitmap from the record's bits, wraps the Canvas draw in the margin test and segment lookups,
 * and disposes the bitmap afterwards. All of these read CurrentState, renderContext and Canvas
 * directly, so those must be set up before any record is handled.
 */
using System;
using System.Runtime.InteropServices;

namespace LanriVia
{
    internal partial class PathRenderer : GraphicsCallbackBase
    {
        /// <summary>
        /// Throws on a null font. The default metrics block is returned when either
        /// GetOutlineTextMetrics call returns 0.
        /// </summary>
        private FontMetricsBlock MeasureFontMetrics(System.Drawing.Font font)
        {
            if (font == null)
                throw new Exception("");

            FontMetricsBlock metrics = default(FontMetricsBlock);
            IntPtr fontHandle = font.ToHfont();
            // The 1x1 bitmap only supplies a device context to select the font into; its pixels
            // are never read.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    IntPtr hdc = graphics.GetHdc();
                    IntPtr previousObject = GdiNative.SelectObject(hdc, fontHandle);
                    // The first call, with size 0 and a null buffer, returns the needed size. The
                    // second call fills a buffer of that size, and the buffer is freed whether or
                    // not the structure was read.
                    int size = GdiNative.GetOutlineTextMetrics(hdc, 0, IntPtr.Zero);
                    if (size != 0)
                    {
                        IntPtr buffer = Marshal.AllocHGlobal(size);
                        size = GdiNative.GetOutlineTextMetrics(hdc, size, buffer);
                        if (size != 0)
                        {
                            metrics = (FontMetricsBlock)ReadStructure(buffer, typeof(FontMetricsBlock));
                        }
                        Marshal.FreeHGlobal(buffer);
                    }
                    // The previous object goes back into the DC before the HFONT from ToHfont is
                    // deleted, because a GDI object should not be deleted while it is selected.
                    // The DC is then released to the Graphics.
                    GdiNative.SelectObject(hdc, previousObject);
                    GdiNative.DeleteObject(fontHandle);
                    graphics.ReleaseHdc(hdc);
                    return metrics;
                }
            }
        }

        /// <summary>
        /// Throws on null text. isTopLeftAligned starts true and is cleared for centered, right or
        /// bottom alignment. When the low alignment bit is set, position is replaced by the state's
        /// current position converted to device space.
        /// </summary>
        private System.Drawing.StringFormat BuildStringFormat(string text, FontMetricsBlock metrics, ref System.Drawing.PointF position, bool useGlyphs, ref bool isTopLeftAligned)
        {
            if (text == null)
                throw new Exception("");

            isTopLeftAligned = true;

            BrushRecord alignment = CurrentState.GetTextAlignment();
            // A clone is used so that changing its flags leaves the shared GenericTypographic
            // instance untouched. The caller owns the clone and must dispose it.
            System.Drawing.StringFormat stringFormat = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;
            if (((int)alignment & 1) > 0)
            {
                position = ToDevicePoint(CurrentState.GetPosition());
            }

            // Masking with Center isolates the horizontal part; both Center and Right clear the
            // flag, so only left alignment keeps it at this step.
            BrushRecord horizontal = alignment & BrushRecord.Center;
            if (horizontal == BrushRecord.Center)
            {
                isTopLeftAligned = false;
            }
            else if (horizontal == BrushRecord.Right)
            {
                isTopLeftAligned = false;
            }

            // When the vertical part is zero, the position moves down by the metrics'
            // VerticalOffset. Bottom clears the flag, and Baseline leaves both the flag and the
            // position unchanged.
            BrushRecord vertical = alignment & BrushRecord.Baseline;
            if (vertical != BrushRecord.Baseline)
            {
                if (vertical == BrushRecord.Bottom)
                {
                    isTopLeftAligned = false;
                }
                else if (vertical == 0)
                {
                    position.Y += metrics.VerticalOffset;
                }
            }

            // Bit 256 of the alignment switches the format to right-to-left direction.
            if (((int)alignment & 256) > 0)
            {
                stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
            }
            return stringFormat;
        }

        /// <summary>
        /// Throws for missing text, glyphs or format, and returns silently for an empty glyph array
        /// or a missing font or descriptor. When the state is collecting a path and plain text is
        /// used, the text outline is added to that path instead of being drawn.
        /// </summary>
        private void DrawGlyphText(string text, System.Drawing.Font font, FontDescriptor fontDescriptor, bool useFontDescriptor, ushort[] glyphs, bool useGlyphs, System.Drawing.StringFormat format, System.Drawing.RectangleF layoutRectangle, FontMetricsBlock metrics, float spacing, bool rotateAtLocation, System.Drawing.RectangleF clipRectangle)
        {
            if (!useGlyphs && text == null)
                throw new Exception("");
            if (useGlyphs && glyphs == null)
                throw new Exception("");
            if (format == null)
                throw new Exception("");
            if (useGlyphs && glyphs.Length == 0)
                return;
            if (!useFontDescriptor && font == null)
                return;
            if (useFontDescriptor && fontDescriptor == null)
                return;

            if (!useGlyphs && CurrentState.HasClipPath())
            {
                if (useFontDescriptor)
                {
                    // With a descriptor, the font family comes from DecodeString's result, while
                    // style and size come from the descriptor.
                    CurrentState.ClipPath().AddString(text, new System.Drawing.FontFamily(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)), (int)fontDescriptor.Style, fontDescriptor.Size, layoutRectangle.Location, format);
                }
                else
                {
                    CurrentState.ClipPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, layoutRectangle.Location, format);
                }
                return;
            }

            // LineWidth serves as a rotation angle in degrees here. A nonzero value saves the
            // Canvas state, prepends a rotation and restores the saved state after drawing.
            if (CurrentState.LineWidth() != 0f)
            {
                CurrentState.SetStateHandle(Canvas.SaveState());
                System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
                // With rotateAtLocation the text turns about the layout's top-left corner.
                // Otherwise the pivot is lowered by VerticalOffset and the result is shifted back
                // up, so with VerticalOffset 12 it turns about (X, Y + 12) and then moves 12 units
                // up.
                if (rotateAtLocation)
                {
                    System.Drawing.PointF rotationCenter = new System.Drawing.PointF(layoutRectangle.X, layoutRectangle.Y);
                    matrix.Translate(layoutRectangle.X, layoutRectangle.Y);
                    matrix.RotateAt(CurrentState.LineWidth(), rotationCenter, System.Drawing.Drawing2D.MatrixOrder.Append);
                }
                else
                {
                    System.Drawing.PointF rotationCenter = new System.Drawing.PointF(layoutRectangle.X, layoutRectangle.Y + metrics.VerticalOffset);
                    matrix.Translate(layoutRectangle.X, layoutRectangle.Y);
                    matrix.RotateAt(CurrentState.LineWidth(), rotationCenter, System.Drawing.Drawing2D.MatrixOrder.Append);
                    matrix.Translate(0f, -metrics.VerticalOffset, System.Drawing.Drawing2D.MatrixOrder.Append);
                }
                Canvas.MultiplyTransform2(matrix, System.Drawing.Drawing2D.MatrixOrder.Prepend);
                // The translation in the matrix already places the text, so the layout origin is
                // reset to avoid applying the offset twice.
                layoutRectangle.Location = System.Drawing.PointF.Empty;
            }

            // Canvas is cast to BrushedImagePainter, so a Canvas of another type throws
            // InvalidCastException at this point. The text colour brush is disposed as soon as
            // drawing returns.
            using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(CurrentState.TextColor()))
            {
                ((BrushedImagePainter)Canvas).DrawGlyphs(text, glyphs, useGlyphs, font, fontDescriptor, useFontDescriptor, brush, layoutRectangle, format, spacing, rotateAtLocation, clipRectangle);
            }

            if (CurrentState.LineWidth() != 0f)
            {
                Canvas.RestoreState(CurrentState.StateHandle());
            }
        }

        /// <summary>
        /// Overload that passes no overlay bitmap and no flip.
        /// </summary>
        private void DrawImageRegion(int headerSize, uint bitsSize, IntPtr headerPointer, IntPtr bitsPointer, System.Drawing.RectangleF destination, System.Drawing.RectangleF source, PaintKind paintKind, int usage)
        {
            DrawImageRegionDetailed(headerSize, bitsSize, headerPointer, bitsPointer, destination, source, paintKind, usage, false, null, false);
        }

        /// <summary>
        /// A bitmap is created only when both sizes are positive; otherwise null is passed on to
        /// DrawImageWithBrush together with the current fill brush.
        /// </summary>
        private void DrawImageRegionDetailed(int headerSize, uint bitsSize, IntPtr headerPointer, IntPtr bitsPointer, System.Drawing.RectangleF destination, System.Drawing.RectangleF source, PaintKind paintKind, int usage, bool useOverlay, System.Drawing.Bitmap overlay, bool flipOverlay)
        {
            System.Drawing.Bitmap bitmap = null;
            if (headerSize > 0 && bitsSize > 0u)
            {
                bitmap = CreateBitmap(headerSize, bitsSize, headerPointer, bitsPointer, usage);
            }

            System.Drawing.RectangleF bounds = destination;
            bool excluded = false;
            if (renderContext.GetMargins().Count() > 0)
            {
                // Only the destination rectangle is tested; the source rectangle plays no part in
                // exclusion.
                excluded = renderContext.GetMargins().HitTest(bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
            }

            if (!excluded)
            {
                if (clipEnabled)
                {
                    TextFragment[] fragments = renderContext.GetOverlay().Find(renderContext.GetVerticalOffset() + destination.Y, renderContext.GetCurrentPage(), destination.Height);
                    DrawLineSegments(fragments);
                }

                if (renderContext.GetWatermark().Count > 0)
                {
                    TableCell[] cells = renderContext.GetWatermark().Filter(renderContext.GetCurrentPage(), bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
                    DrawCurveSegments(cells);
                }

                if (renderContext.GetBorder().Count > 0)
                {
                    TableColumn[] columns = renderContext.GetBorder().Filter(renderContext.GetCurrentPage(), bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
                    DrawFillSegments(columns);
                }

                // paintKind is passed on as an unsigned value, and the overlay arguments go
                // through unchanged.
                Canvas.DrawImageWithBrush(bitmap, CurrentState.FillBrush(), destination, source, (uint)paintKind, useOverlay, overlay, flipOverlay);

                if (clipEnabled)
                {
                    DrawLineSegments(null);
                }
                DrawCurveSegments(null);
                DrawFillSegments(null);
            }

            // The bitmap built above is disposed here, whether or not the margin test skipped the
            // draw.
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }
    }
}
