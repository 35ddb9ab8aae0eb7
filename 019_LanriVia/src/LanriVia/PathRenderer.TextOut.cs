/*
 * Replays one metafile text-output record onto the canvas used for path rendering. RenderText
 * reads the record and, if the tracked HDC has a non-identity world transform, maps it onto the
 * canvas. It then extracts the string or glyph indices and the per-character advances, and builds
 * a StringFormat and a layout rectangle. Next it reverses and mirrors right-to-left text and
 * derives extra character spacing from the recorded advances compared with a measured width. It
 * draws through DrawGlyphText, between calls to DrawLineSegments, DrawCurveSegments and
 * DrawFillSegments that are later repeated with null, and when the alignment state asks for it,
 * replays the record with the native ExtTextOut on the HDC.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;

namespace LanriVia {
    internal partial class PathRenderer : GraphicsCallbackBase {
        /// <summary>
        /// Draws one text record: unicode selects two bytes per character decoded with
        /// Encoding.Unicode, otherwise one byte per character with Encoding.Default. Several early
        /// returns skip drawing for empty text or degenerate bounds, but the outer finally still
        /// restores any canvas state saved for the world transform.
        /// </summary>
        private void RenderText(IntPtr record, bool unicode) {
            EmfRecord x = (EmfRecord)this.ReadStructure(record, typeof(EmfRecord));
            Font font = this.CurrentState.TextFont();
            FontDescriptor descriptor = this.CurrentState.ActiveFont();
            // The descriptor path is used only when no Font is available; when both exist the Font
            // wins.
            bool useDescriptor = font == null && descriptor != null;
            RectangleF bounds = Geometry.ToRectangleF(x.Bounds);
            // Once transformed is true, the reference point and advances stay in logical units,
            // because the canvas matrix prepended below converts them.
            bool transformed = false;
            GraphicsState savedState = null;
            try {
                MatrixData transform = default(MatrixData);
                // Only the 2x2 part is tested, so a transform that only translates leaves
                // transformed false and goes through the normal device conversion. A failed
                // GetWorldTransform also skips this block.
                if (GdiNative.GetWorldTransform(this.CurrentState.Hdc(), ref transform)
                            && ((transform.M11 != 1)
                                || (transform.M12 != 0)
                                || (transform.M21 != 0)
                                || (transform.M22 != 1))) {
                    try {
                        // The state saved here is restored by the outer finally only if the whole
                        // block succeeds; on failure the catch restores it at once and sets it to
                        // null.
                        savedState = this.Canvas.SaveState();
                        if (clipEnabled) {
                            // Clip lookups use page coordinates: the vertical offset is added to
                            // the bounds' Y so the overlay, watermark and border queries match the
                            // current page.
                            TextFragment[] lineClips = this.renderContext.GetOverlay().Find(
                                this.renderContext.GetVerticalOffset() + bounds.Y,
                                this.renderContext.GetCurrentPage(), bounds.Height);
                            DrawLineSegments(lineClips);
                        }

                        if (this.renderContext.GetWatermark().Count > 0) {
                            TableCell[] cellClips = this.renderContext.GetWatermark().Filter(
                                this.renderContext.GetCurrentPage(), bounds.X,
                                this.renderContext.GetVerticalOffset() + bounds.Y,
                                bounds.Width, bounds.Height);
                            DrawCurveSegments(cellClips);
                        }

                        if (this.renderContext.GetBorder().Count > 0) {
                            TableColumn[] columnClips = this.renderContext.GetBorder().Filter(
                                this.renderContext.GetCurrentPage(), bounds.X,
                                this.renderContext.GetVerticalOffset() + bounds.Y,
                                bounds.Width, bounds.Height);
                            DrawFillSegments(columnClips);
                        }

                        // The clip is widened by 5 units in width and height beyond the recorded
                        // bounds before DrawPaths. DrawPaths needs Canvas to be a
                        // BrushedImagePainter; any other canvas type gives a null reference here
                        // and lands in the catch.
                        this.Canvas.ClipToRectangle(new RectangleF(
                            bounds.X,
                            bounds.Y,
                            bounds.Width + 5,
                            bounds.Height + 5), CombineMode.Intersect);
                        (this.Canvas as BrushedImagePainter).DrawPaths();

                        // Each set-up call above is followed by a null call once the paths are
                        // drawn; the curve and fill calls run with null even when their Count was
                        // zero.
                        if (clipEnabled) {
                            DrawLineSegments(null);
                        }
                        DrawCurveSegments(null);
                        DrawFillSegments(null);

                        // Prepending applies the world transform before the canvas's existing
                        // transform, so later coordinates are taken as logical units. The Matrix
                        // is disposed as soon as MultiplyTransform2 returns.
                        using (Matrix matrix = new Matrix(
                                transform.M11, transform.M12, transform.M21, transform.M22, transform.Dx, transform.Dy)) {
                            this.Canvas.MultiplyTransform2(matrix, MatrixOrder.Prepend);
                        }

                        transformed = true;
                    }
                    catch {
                        // Any failure while setting up the transform leaves transformed false, so
                        // the text is drawn with device-converted coordinates instead.
                        if (clipEnabled) {
                            DrawLineSegments(null);
                        }
                        DrawCurveSegments(null);
                        DrawFillSegments(null);
                        if (savedState != null) {
                            this.Canvas.RestoreState(savedState);
                            savedState = null;
                        }
                    }
                }

                int charCount = x.Text.CharCount;
                // Stored offsets are reduced by two int sizes, so record points two ints past the
                // position the offsets are counted from. For example, with IntSize 4 and
                // StringOffset 76, the string starts 68 bytes after record.
                int offset = x.Text.StringOffset - 2 * GraphicsCallbackBase.IntSize;
                IntPtr textPointer = new IntPtr(record.ToInt64() + offset);
                int byteCount = unicode ? charCount * 2 : charCount;
                byte[] textBytes = new byte[byteCount];
                Marshal.Copy(textPointer, textBytes, 0, byteCount);
                int[] deviceWidths = null;
                float[] widths = null;
                // The value -1 marks that no advances were read; later code tests widths for null
                // rather than this value.
                float totalWidth = -1;
                // Advances exist only when DxOffset is positive. One int is read per character, so
                // unicode text gives charCount entries, not one per byte.
                if (x.Text.DxOffset > 0) {
                    offset = x.Text.DxOffset - 2 * GraphicsCallbackBase.IntSize;
                    IntPtr widthsPointer = new IntPtr(record.ToInt64() + offset);
                    deviceWidths = new int[charCount];
                    Marshal.Copy(widthsPointer, deviceWidths, 0, charCount);
                    int widthCount = deviceWidths.Length;
                    widths = new float[widthCount];
                    totalWidth = 0;
                    int widthIndex = 0;
                    while (widthIndex < widthCount) {
                        // Without the canvas transform each advance is converted with
                        // ToDeviceWidth; with it the raw logical value is kept. totalWidth is the
                        // signed sum, and only its absolute value is used later.
                        widths[widthIndex] = transformed
                            ? deviceWidths[widthIndex]
                            : this.ToDeviceWidth(deviceWidths[widthIndex]);
                        totalWidth += widths[widthIndex];
                        widthIndex++;
                    }
                }

                bool glyphs = false;
                ushort[] glyphIndices = null;
                string text = string.Empty;
                bool wideChars = false;
                TextFlags flags = (TextFlags)x.Text.Options;
                bool rightToLeft = (flags & TextFlags.RtlReading) != 0;

                // Glyph-index mode needs a font or a descriptor; without either, the bytes are
                // decoded as text even when the flag is set.
                if ((flags & TextFlags.GlyphIndex) != 0 && (font != null || descriptor != null)) {
                    glyphs = true;
                    // Two bytes form each glyph index; an empty result ends the method with
                    // nothing drawn.
                    glyphIndices = this.BytesToUShorts(textBytes);
                    if (glyphIndices == null || glyphIndices.Length == 0) {
                        return;
                    }
                    wideChars = true;
                }
                else {
                    glyphs = false;
                    text = unicode
                        ? Encoding.Unicode.GetString(textBytes)
                        : Encoding.Default.GetString(textBytes);
                    if (text == null || text.Length == 0) {
                        return;
                    }
                    // wideChars becomes true at the first character above 255; it later decides
                    // whether right-to-left text is reversed or only mirrored.
                    char[] textChars = text.ToCharArray();
                    int charIndex = 0;
                    while (charIndex < textChars.Length) {
                        if (textChars[charIndex] > 255) {
                            wideChars = true;
                            break;
                        }
                        charIndex++;
                    }
                }

                // A record whose bounds have negative width and height at location (0,0) is
                // skipped, as is any record with zero height; both exits still run the outer
                // finally.
                if (x.Bounds.Width() < 0 && x.Bounds.Height() < 0
                        && x.Bounds.Location().X == 0 && x.Bounds.Location().Y == 0) {
                    return;
                }
                if (x.Bounds.Height() == 0) {
                    return;
                }

                // The huge width and height, close to int.MaxValue as a float, make the layout box
                // effectively unbounded, so only its location matters.
                RectangleF layout = new RectangleF(x.Bounds.Left, x.Bounds.Top,
                        2.1474836e+09f, 2.1474836e+09f);
                PointF reference = DevicePoint.ToPointF(x.Text.Reference);
                // With the canvas transform in place the reference point is kept logical;
                // otherwise it is converted with ToDevicePoint.
                PointF origin = transformed ? reference : this.ToDevicePoint(reference);

                // metrics stays default when there is neither a font nor a descriptor.
                FontMetricsBlock metrics = default(FontMetricsBlock);
                if (font != null) {
                    metrics = this.MeasureFontMetrics(font);
                }
                else if (useDescriptor) {
                    metrics = descriptor.File.Options;
                }

                PointF location = origin;
                bool clip = true;
                // BuildStringFormat may move location and clear clip. The moved location is used
                // only when clip stays true or the canvas is transformed; otherwise layout keeps
                // the bounds' left-top corner.
                StringFormat format = this.BuildStringFormat(text, metrics, ref location, glyphs, ref clip);

                if (clip | transformed) {
                    layout.Location = location;
                }

                int options = x.Text.Options;
                // When neither bit 2 nor bit 4 of the options is set, the text may overflow with
                // no clipping, wrapping or trimming. Otherwise NoClip is removed, and bit 2 also
                // paints the bounds with the current background colour.
                if ((options & 6) == 0) {
                    format.FormatFlags |= StringFormatFlags.NoClip;
                    format.FormatFlags |= StringFormatFlags.NoWrap;
                    format.Trimming = StringTrimming.None;
                }
                else {
                    format.FormatFlags &= ~StringFormatFlags.NoClip;
                    if ((options & 2) != 0) {
                        using (Brush background = new SolidBrush(this.CurrentState.BackgroundColor())) {
                            RectangleF area = bounds;
                            bool covered = false;
                            // The margin hit test suppresses the background fill when the bounds
                            // fall in a covered area; the same check guards the text drawing
                            // further down.
                            if (this.renderContext.GetMargins().Count() > 0) {
                                covered = this.renderContext.GetMargins().HitTest(
                                    area.X, this.renderContext.GetVerticalOffset() + area.Y,
                                    area.Width, area.Height);
                            }
                            if (!covered) {
                                if (clipEnabled) {
                                    TextFragment[] lineClips = this.renderContext.GetOverlay().Find(
                                        this.renderContext.GetVerticalOffset() + area.Y,
                                        this.renderContext.GetCurrentPage(), area.Height);
                                    DrawLineSegments(lineClips);
                                }
                                if (this.renderContext.GetWatermark().Count > 0) {
                                    TableCell[] cellClips = this.renderContext.GetWatermark().Filter(
                                        this.renderContext.GetCurrentPage(), area.X,
                                        this.renderContext.GetVerticalOffset() + area.Y,
                                        area.Width, area.Height);
                                    DrawCurveSegments(cellClips);
                                }
                                if (this.renderContext.GetBorder().Count > 0) {
                                    TableColumn[] columnClips = this.renderContext.GetBorder().Filter(
                                        this.renderContext.GetCurrentPage(), area.X,
                                        this.renderContext.GetVerticalOffset() + area.Y,
                                        area.Width, area.Height);
                                    DrawFillSegments(columnClips);
                                }
                                // The fill uses the unwidened record bounds, not the layout
                                // rectangle.
                                this.Canvas.FillRectangles(background, new RectangleF[] { bounds });
                                if (clipEnabled) {
                                    DrawLineSegments(null);
                                }
                                DrawCurveSegments(null);
                                DrawFillSegments(null);
                            }
                        }
                    }
                }

                if ((flags & TextFlags.RtlReading) != 0) {
                    format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                }

                // widthSum is 0 when no advances were recorded, which turns off both the spacing
                // calculation and the width comparison below.
                float widthSum = widths != null ? Math.Abs(totalWidth) : 0;

                // Right-to-left handling is skipped for a single glyph, since reversing one index
                // changes nothing; single-character text still goes through it so its symbol can
                // be mirrored.
                if (rightToLeft && !(glyphs && glyphIndices.Length <= 1)) {
                    PointF start;
                    // Untransformed records with glyphs or a positive bounds width start at the
                    // bounds' left edge. Otherwise the start is taken as the right end of the run
                    // and moved left by every advance but the last: with advances 10, 12 and 8 and
                    // start X 100, widthSum is 30 and X becomes 100 - (30 - 8) = 78.
                    if (!transformed && (glyphs || bounds.Width > 0)) {
                        start = bounds.Location;
                        layout = new RectangleF(new PointF(start.X, layout.Location.Y),
                            new SizeF(2.1474836e+09f, 2.1474836e+09f));
                    }
                    else {
                        start = layout.Location;
                        float startX = widths != null
                            ? start.X - (widthSum - Math.Abs(widths[widths.Length - 1]))
                            : start.X;
                        layout = new RectangleF(new PointF(startX, layout.Location.Y),
                            new SizeF(2.1474836e+09f, 2.1474836e+09f));
                    }

                    // Glyph indices are only reversed in order; no mirroring is applied to them.
                    if (glyphs) {
                        ushort[] reversedGlyphs = new ushort[glyphIndices.Length];
                        int glyphIndex = glyphIndices.Length - 1;
                        while (glyphIndex >= 0) {
                            reversedGlyphs[glyphIndices.Length - 1 - glyphIndex] = glyphIndices[glyphIndex];
                            glyphIndex--;
                        }
                        glyphIndices = reversedGlyphs;
                    }
                    else if (!wideChars | useDescriptor) {
                        char[] sourceChars = text.ToCharArray();
                        char[] reversedChars = new char[sourceChars.Length];
                        int sourceIndex = sourceChars.Length - 1;
                        while (sourceIndex >= 0) {
                            int targetIndex = sourceChars.Length - 1 - sourceIndex;
                            reversedChars[targetIndex] = sourceChars[sourceIndex];
                            char current = reversedChars[targetIndex];
                            // The numeric bounds only narrow which comparisons run, with 41 being
                            // ')', 91 '[' and 123 '{'; the codes 171 and 187 are « and », which
                            // are exchanged.
                            if (current <= 91) {
                                if (current <= 41) {
                                    if (current == '(') {
                                        reversedChars[targetIndex] = ')';
                                    }
                                    else if (current == ')') {
                                        reversedChars[targetIndex] = '(';
                                    }
                                }
                                else if (current == '<') {
                                    reversedChars[targetIndex] = '>';
                                }
                                else if (current == '>') {
                                    reversedChars[targetIndex] = '<';
                                }
                                else if (current == '[') {
                                    reversedChars[targetIndex] = ']';
                                }
                            }
                            else if (current <= 123) {
                                if (current == ']') {
                                    reversedChars[targetIndex] = '[';
                                }
                                else if (current == '{') {
                                    reversedChars[targetIndex] = '}';
                                }
                            }
                            else if (current == '}') {
                                reversedChars[targetIndex] = '{';
                            }
                            else if (current == 171) {
                                reversedChars[targetIndex] = '»';
                            }
                            else if (current == 187) {
                                reversedChars[targetIndex] = '«';
                            }

                            sourceIndex--;
                        }

                        text = new string(reversedChars);
                    }
                    else {
                        // Wide text drawn with a Font keeps its character order and only has its
                        // paired symbols swapped; the DirectionRightToLeft flag set above still
                        // applies to it.
                        char[] sourceChars = text.ToCharArray();
                        char[] mirroredChars = new char[sourceChars.Length];
                        bool changed = false;
                        int mirrorIndex = 0;
                        while (mirrorIndex < sourceChars.Length) {
                            mirroredChars[mirrorIndex] = sourceChars[mirrorIndex];
                            char current = mirroredChars[mirrorIndex];
                            if (current <= 91) {
                                if (current <= 41) {
                                    if (current == '(') {
                                        mirroredChars[mirrorIndex] = ')';
                                        changed = true;
                                    }
                                    else if (current == ')') {
                                        mirroredChars[mirrorIndex] = '(';
                                        changed = true;
                                    }
                                }
                                else if (current == '<') {
                                    mirroredChars[mirrorIndex] = '>';
                                    changed = true;
                                }
                                else if (current == '>') {
                                    mirroredChars[mirrorIndex] = '<';
                                    changed = true;
                                }
                                else if (current == '[') {
                                    mirroredChars[mirrorIndex] = ']';
                                    changed = true;
                                }
                            }
                            else if (current <= 123) {
                                if (current == ']') {
                                    mirroredChars[mirrorIndex] = '[';
                                    changed = true;
                                }
                                else if (current == '{') {
                                    mirroredChars[mirrorIndex] = '}';
                                    changed = true;
                                }
                            }
                            else if (current == '}') {
                                mirroredChars[mirrorIndex] = '{';
                                changed = true;
                            }
                            else if (current == 171) {
                                mirroredChars[mirrorIndex] = '»';
                                changed = true;
                            }
                            else if (current == 187) {
                                mirroredChars[mirrorIndex] = '«';
                                changed = true;
                            }

                            mirrorIndex++;
                        }

                        // A new string is built only if at least one symbol was swapped.
                        if (changed) {
                            text = new string(mirroredChars);
                        }
                    }
                }

                float charSpacing = 0;
                try {
                    // unitCount counts glyphs or UTF-16 chars, the units the extra spacing is
                    // spread between.
                    int unitCount = glyphs ? glyphIndices.Length : text.Length;
                    FontHandle handle = null;
                    // The run handle matches the drawing mode: a descriptor source first, then a
                    // glyph run, then a text run built from the Font.
                    if (useDescriptor) {
                        handle = ((BrushedImagePainter)this.Canvas).CreateFromSource(descriptor);
                    }
                    else if (glyphs) {
                        handle = ((BrushedImagePainter)this.Canvas).CreateGlyphRun(glyphIndices, font);
                    }
                    else {
                        handle = ((BrushedImagePainter)this.Canvas).CreateTextRun(text, font);
                    }

                    SizeF measured;
                    // Without clipEnabled the canvas renderer measures the line. With it, the page
                    // of the first overlay item does, so an empty overlay throws and the catch
                    // leaves the spacing at 0.
                    if (!clipEnabled) {
                        measured = ((BrushedImagePainter)this.Canvas).Renderer().MeasureTextLine(
                            text, glyphIndices, glyphs, handle, (RenderContext)null);
                    }
                    else {
                        measured = this.renderContext.GetOverlay().Items[0].Page.MeasureTextLine(
                            text, glyphIndices, glyphs, handle, (RenderContext)null);
                    }

                    // The measured width is converted from points to pixels before it is compared
                    // with the recorded advances.
                    float measuredWidth = PdfHelper.ConvertUnits(measured.Width, DpiSettings.Point, DpiSettings.Pixel);
                    float extraWidth = 0;
                    // extraWidth is the gap between the recorded run width and the natural width,
                    // spread over the gaps between units. For example, widthSum 120, measured 100
                    // and five units give 20 / 4 = 5 per gap. A negative value tightens the text,
                    // and a single unit gets no spacing.
                    if (widthSum > 0) {
                        extraWidth = widthSum - measuredWidth;
                    }
                    if (extraWidth != 0) {
                        if (unitCount > 1) {
                            charSpacing = extraWidth / (unitCount - 1);
                        }
                        else if (unitCount == 1) {
                            charSpacing = 0;
                        }
                    }
                }
                catch {
                    // Any failure while creating the run or measuring it leaves the spacing at 0
                    // so the text is still drawn.
                    charSpacing = 0;
                }

                RectangleF textClip = RectangleF.Empty;
                bool expandClip = true;
                // ExpandTextClip is taken as true when there is no render context or no options.
                if (this.renderContext != null && this.renderContext.GetOptions() != null) {
                    expandClip = this.renderContext.GetOptions().ExpandTextClip;
                }
                // A clip box is considered only for untransformed text whose state has no extra
                // character spacing, and for right-to-left text only when the text is anchored to
                // the bounds.
                if (expandClip && this.CurrentState.CharacterExtra() == 0 && !transformed
                        && (!rightToLeft || glyphs || bounds.Width > 0)) {
                    // widthDiffers means the recorded advances differ from the bounds width by
                    // more than 15 units, or 25 for right-to-left text. For example, widthSum 200
                    // against a bounds width of 180 differs by 20, so left-to-right text gets a
                    // clip 181 wide, and 5 is added to the height unless the layout starts below
                    // the bounds.
                    bool widthDiffers = widthSum > 0
                        ? Math.Abs(widthSum - bounds.Width) > (rightToLeft ? 25 : 15)
                        : false;
                    bool belowBounds = layout.Y > bounds.Bottom;
                    if (widthDiffers | belowBounds) {
                        // textClip stays Empty when neither condition holds.
                        textClip = bounds;
                        textClip.Width = textClip.Width + (widthDiffers ? 1 : 5);
                        textClip.Height = textClip.Height + (belowBounds ? 1 : 5);
                    }
                }

                try {
                    RectangleF area = bounds;
                    bool covered = false;
                    // The same margin check as the background fill decides whether the text is
                    // drawn at all.
                    if (this.renderContext.GetMargins().Count() > 0) {
                        covered = this.renderContext.GetMargins().HitTest(
                            area.X, this.renderContext.GetVerticalOffset() + area.Y,
                            area.Width, area.Height);
                    }
                    if (!covered) {
                        if (clipEnabled) {
                            TextFragment[] lineClips = this.renderContext.GetOverlay().Find(
                                this.renderContext.GetVerticalOffset() + area.Y,
                                this.renderContext.GetCurrentPage(), area.Height);
                            DrawLineSegments(lineClips);
                        }
                        if (this.renderContext.GetWatermark().Count > 0) {
                            TableCell[] cellClips = this.renderContext.GetWatermark().Filter(
                                this.renderContext.GetCurrentPage(), area.X,
                                this.renderContext.GetVerticalOffset() + area.Y,
                                area.Width, area.Height);
                            DrawCurveSegments(cellClips);
                        }
                        if (this.renderContext.GetBorder().Count > 0) {
                            TableColumn[] columnClips = this.renderContext.GetBorder().Filter(
                                this.renderContext.GetCurrentPage(), area.X,
                                this.renderContext.GetVerticalOffset() + area.Y,
                                area.Width, area.Height);
                            DrawFillSegments(columnClips);
                        }

                        // DrawGlyphText receives every value built above: clip is the flag
                        // returned from BuildStringFormat, and textClip is the optional box.
                        this.DrawGlyphText(text, font, descriptor, useDescriptor, glyphIndices, glyphs,
                            format, layout, metrics, charSpacing, clip, textClip);

                        if (clipEnabled) {
                            DrawLineSegments(null);
                        }
                        DrawCurveSegments(null);
                        DrawFillSegments(null);
                    }
                }
                catch {
                    // A drawing failure is swallowed after the null calls, so the exception does
                    // not leave RenderText.
                    if (clipEnabled) {
                        DrawLineSegments(null);
                    }
                    DrawCurveSegments(null);
                    DrawFillSegments(null);
                }
                finally {
                    // The StringFormat is disposed on every path through the drawing block.
                    format.Dispose();
                }

                // When bit 1 of the HDC's text alignment is set, the record is replayed with the
                // native ExtTextOut on the tracked HDC, using its original reference point,
                // options, rectangle and advances. The string is decoded again from textBytes, so
                // the right-to-left reversal and mirroring above do not reach it.
                if (((int)this.CurrentState.GetTextAlignment() & 1) > 0) {
                    offset = x.Text.DxOffset - 2 * GraphicsCallbackBase.IntSize;
                    // The advance pointer is IntPtr.Zero when the record has no advances.
                    IntPtr dxPointer = x.Text.DxOffset > 0 ? new IntPtr(record.ToInt64() + offset) : IntPtr.Zero;
                    DevicePoint point = x.Text.Reference;
                    string recordText = unicode
                        ? Encoding.Unicode.GetString(textBytes)
                        : Encoding.Default.GetString(textBytes);
                    // At most charCount characters are passed, or fewer if decoding produced a
                    // shorter string. CheckResult receives the native return value.
                    GraphicsCallbackBase.CheckResult(GdiNative.ExtTextOut(this.CurrentState.Hdc(),
                        point.X, point.Y,
                        x.Text.Options, ref x.Text.Rectangle,
                        recordText, Math.Min(charCount, recordText.Length), dxPointer));
                }
            }
            finally {
                // Only a state saved by a successful transform block is restored here, because the
                // catch above has already restored a failed one.
                if (transformed && (savedState != null)) {
                    this.Canvas.RestoreState(savedState);
                }
            }
        }
    }
}
