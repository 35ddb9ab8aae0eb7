/*
 * Prepares and issues text and glyph drawing for the element renderer. It converts heights to
 * points, reads outline metrics from a GDI font, and builds a StringFormat from the cached
 * text-alignment flags. It then draws text either into the cache's current path or through the
 * renderer, with an optional rotation. DrawGlyphsCore turns DIB data into a bitmap and skips tiles
 * outside the visible area. Around each tile draw it sets the clip regions, band runs and
 * decoration runs found for that area, then clears them. State shared between calls lives in
 * GetCache(), which holds alignment, current position, scale, saved state and colours, and in
 * renderContext.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace LanriVia
{
    internal partial class ElementRenderer : CanvasBase
    {
        /// <summary>
        /// Bit in the cached text-align value that makes CreateStringFormat take its position from
        /// the cache's current position.
        /// </summary>
        private const int TextAlignUpdateCP = 1;
        /// <summary>
        /// Bit in the cached text-align value that turns on right-to-left direction in the
        /// StringFormat.
        /// </summary>
        private const int TextAlignRtlReading = 256;

        /// <summary>
        /// Takes the absolute value, runs it through ConvertHeight, multiplies by 72 and divides by
        /// the horizontal resolution; for example a converted height of 96 at resolution.X 96 gives
        /// 72. The result is never negative.
        /// </summary>
        float ToPoints(float Value)
        {
            Value = Math.Abs(Value);
            float valueInPoints = ConvertHeight(Value) * 72f;
            PointF resolution = GetCache().Resolution();
            return Math.Abs(valueInPoints / resolution.X);
        }

        /// <summary>
        /// Selects the font's GDI handle into the device context of a 1x1 bitmap and reads its
        /// outline metrics into a TextBrushInfo. If GetOutlineTextMetrics returns 0 on either call,
        /// the default value is returned. A null font throws.
        /// </summary>
        TextBrushInfo MeasureFont(Font font)
        {
            if (font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }

            TextBrushInfo gdipFont = default(TextBrushInfo);
            IntPtr hfont = font.ToHfont();
            using (Bitmap img = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(img))
                {
                    IntPtr hdc = graphics.GetHdc();
                    IntPtr previousFont = GdiNative.SelectObject(hdc, hfont);
                    // The first call passes no buffer and only returns the required size. The
                    // second call fills a buffer of that size.
                    int metricsSize = GdiNative.GetOutlineTextMetrics(hdc, 0, IntPtr.Zero);
                    if (metricsSize != 0)
                    {
                        IntPtr ptrFontData = Marshal.AllocHGlobal(metricsSize);
                        metricsSize = GdiNative.GetOutlineTextMetrics(hdc, metricsSize, ptrFontData);
                        if (metricsSize != 0)
                        {
                            gdipFont = (TextBrushInfo)ReadStructure(ptrFontData, typeof(TextBrushInfo));
                        }
                        // The buffer is freed whether or not the second call succeeded.
                        Marshal.FreeHGlobal(ptrFontData);
                    }
                    // The previous font is selected back before the handle from ToHfont is
                    // deleted, and the device context is released last.
                    GdiNative.SelectObject(hdc, previousFont);
                    GdiNative.DeleteObject(hfont);
                    graphics.ReleaseHdc(hdc);
                }
            }
            return gdipFont;
        }

        /// <summary>
        /// Clones the generic typographic format and adjusts it from the cached alignment flags.
        /// positionRight and NewEndChar are passed by reference: NewEndChar starts true and is
        /// cleared for some horizontal or vertical flag values.
        /// </summary>
        StringFormat CreateStringFormat(string Text, TextBrushInfo GdipFont, ref PointF positionRight, bool Kashida, ref bool NewEndChar)
        {
            if (Text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("眼", 15));
            }

            NewEndChar = true;

            StringFormat sf = null;

            TextFlags2 textAlign = GetCache().TextAlign();
            sf = StringFormat.GenericTypographic.Clone() as StringFormat;

            if (((int)textAlign & TextAlignUpdateCP) > 0)
            {
                // When the update-CP bit is set, the caller's position is replaced by the cached
                // current position converted to device coordinates.
                positionRight = LogicalToDevicePoint(GetCache().CurrentPosition());
            }

            TextFlags2 horizontalAlign = textAlign & TextFlags2.Horizontal2;
            if (horizontalAlign == TextFlags2.Horizontal2)
            {
                NewEndChar = false;
            }
            else if (horizontalAlign == TextFlags2.Vertical2)
            {
                NewEndChar = false;
            }

            // If the masked bits are zero, the point moves down by the font's cell ascent. Wrapped
            // clears NewEndChar, and LineWrap leaves both values unchanged.
            TextFlags2 verticalAlign = textAlign & TextFlags2.LineWrap;
            if (verticalAlign != TextFlags2.LineWrap)
            {
                if (verticalAlign == TextFlags2.Wrapped)
                {
                    NewEndChar = false;
                }
                else if (verticalAlign == 0)
                {
                    positionRight.Y += GdipFont.CellAscent;
                }
            }

            if (((int)textAlign & TextAlignRtlReading) > 0)
            {
                sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }

            return sf;
        }

        /// <summary>
        /// Null text (without glyphs), null glyphs (with glyphs) or a null format throws. An empty
        /// glyph array or a missing font or FontSpec returns without drawing. A nonzero Scale saves
        /// the renderer state and prepends a rotation before drawing, and the state is restored
        /// afterwards.
        /// </summary>
        void DrawText(string text, Font font, FontSpec fontSpec, bool useFontSpec, ushort[] glyphs, bool useGlyphs, StringFormat sf, RectangleF layoutRect, TextBrushInfo GdipFont, float FontWidth, bool rotateAtOrigin, RectangleF zRectF)
        {
            if (!useGlyphs && text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }

            if (useGlyphs && glyphs == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }

            if (sf == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }

            if (useGlyphs && glyphs.Length == 0)
            {
                return;
            }

            if (!useFontSpec && font == null)
            {
                return;
            }

            if (useFontSpec && fontSpec == null)
            {
                return;
            }

            // When the cache holds a path and plain text is drawn, the text is only added to that
            // path and nothing is rendered. Glyph runs never take this branch. The FontSpec case
            // uses a fixed family with the spec's style and size.
            if (!useGlyphs && GetCache().HasPath())
            {
                if (useFontSpec)
                {
                    GetCache().ClipPath().AddString(text, new FontFamily(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("简", 7)), (int)fontSpec.Style(), fontSpec.Size(), layoutRect.Location, sf);
                }
                else
                {
                    GetCache().ClipPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, layoutRect.Location, sf);
                }
                return;
            }

            // Scale() is the angle given to RotateAt. The matrix moves to the layout origin, so
            // layoutRect's location is reset to Empty and drawing happens at the new origin.
            if (GetCache().Scale() != 0f)
            {
                GetCache().SetSavedState(GetRenderer().SaveState());
                Matrix rotationMatrix = new Matrix();
                if (rotateAtOrigin)
                {
                    PointF pivotPoint = new PointF(layoutRect.X, layoutRect.Y);

                    rotationMatrix.Translate(layoutRect.X, layoutRect.Y);
                    rotationMatrix.RotateAt(GetCache().Scale(), pivotPoint, MatrixOrder.Append);
                    GetRenderer().ApplyMatrixTransform(rotationMatrix, MatrixOrder.Prepend);
                    layoutRect.Location = PointF.Empty;
                }
                else
                {
                    // move the base point to 0, 0
                    PointF pivotPoint = new PointF(layoutRect.X, layoutRect.Y + GdipFont.CellAscent);

                    // Here the pivot is the baseline point (top plus cell ascent) instead of the
                    // top-left. The final translation offsets the result by the cell ascent.
                    rotationMatrix.Translate(layoutRect.X, layoutRect.Y);
                    rotationMatrix.RotateAt(GetCache().Scale(), pivotPoint, MatrixOrder.Append);
                    rotationMatrix.Translate(0f, -GdipFont.CellAscent, MatrixOrder.Append);
                    GetRenderer().ApplyMatrixTransform(rotationMatrix, MatrixOrder.Prepend);
                    layoutRect.Location = PointF.Empty;
                }
            }

            using (Brush textBrush = new SolidBrush(GetCache().TextColor()))
            {
                ((RepeatingCanvasRenderer2)GetRenderer()).DrawText(text, glyphs, useGlyphs, font, fontSpec, useFontSpec, textBrush, layoutRect, sf, FontWidth, rotateAtOrigin, zRectF);
            }

            // This uses the same test as the save, so save and restore stay paired as long as
            // Scale is unchanged during the draw.
            if (GetCache().Scale() != 0f)
            {
                GetRenderer().RestoreState(GetCache().SavedState());
            }
        }

        /// <summary>
        /// Always returns an array of length size; when p is zero it stays all zero.
        /// </summary>
        byte[] ReadBytes(IntPtr p, int size)
        {
            byte[] b;

            b = new byte[size];
            if (p != IntPtr.Zero)
            {
                Marshal.Copy(p, b, 0, size);
            }
            return b;
        }

        /// <summary>
        /// Forwards to DrawGlyphsCore with no image drawing, no solid-colour bitmap and no image
        /// clipping.
        /// </summary>
        void DrawGlyphs(int reTyp, uint count, IntPtr pPoints, IntPtr pFlags, RectangleF zRectF, RectangleF rbounds, RenderOptions StrokePathMode, int actualColor)
        {
            DrawGlyphsCore(reTyp, count, pPoints, pFlags, zRectF, rbounds, StrokePathMode, actualColor, false, null, false);
        }

        void DrawGlyphsCore(int reTyp, uint count, IntPtr pPoints, IntPtr pFlags, RectangleF zRectF, RectangleF rbounds, RenderOptions StrokePathMode, int actualColor, bool DrawImages, Bitmap solidColorImage, bool clipImages)
        {
            Bitmap image = null;
            // A bitmap is built only when both reTyp and count are positive; otherwise null is
            // passed to DrawImageTile.
            if (reTyp > 0 && count > 0u)
            {
                image = CreateBitmapFromDib(reTyp, count, pPoints, pFlags, actualColor);
            }

            RectangleF imgRect = zRectF;
            bool is_outside = false;
            // The visibility test runs only when the visible area has entries, so an empty area
            // means the tile is drawn. The vertical offset is added to Y before each lookup.
            if (renderContext.GetVisibleArea().Count() > 0)
            {
                is_outside = renderContext.GetVisibleArea().IsOutside(imgRect.X, renderContext.GetVerticalOffset() + imgRect.Y, imgRect.Width, imgRect.Height);
            }

            if (!is_outside)
            {
                // Clip regions, band runs and decoration runs that overlap the tile on the current
                // page are set before the draw and reset with null after it, so they do not carry
                // over to later draws.
                if (clipEnabled)
                {
                    ClipRegion[] clipRegions = renderContext.GetClipRegions().FindInBand(renderContext.GetVerticalOffset() + zRectF.Y, renderContext.GetCurrentPage().Index, zRectF.Height);
                    RenderElements(clipRegions);
                }

                if (renderContext.GetBandRuns().Count() > 0)
                {
                    BandRun[] bandRuns = renderContext.GetBandRuns().FindInArea(renderContext.GetCurrentPage().Index, imgRect.X, renderContext.GetVerticalOffset() + imgRect.Y, imgRect.Width, imgRect.Height);
                    RenderElements(bandRuns);
                }

                if (renderContext.GetDecorationRuns().Count() > 0)
                {
                    DecorationRun[] decorationRuns = renderContext.GetDecorationRuns().FindInArea(renderContext.GetCurrentPage().Index, imgRect.X, renderContext.GetVerticalOffset() + imgRect.Y, imgRect.Width, imgRect.Height);
                    RenderElements(decorationRuns);
                }

                GetRenderer().DrawImageTile(image, GetCache().FillBrush(), zRectF, rbounds, (uint)StrokePathMode, DrawImages, solidColorImage, clipImages);

                if (clipEnabled)
                {
                    RenderElements((ClipRegion[])null);
                }

                RenderElements((BandRun[])null);
                RenderElements((DecorationRun[])null);
            }

            // The bitmap is disposed even when the tile was skipped as outside.
            if (image != null)
            {
                image.Dispose();
            }
        }
    }
}
