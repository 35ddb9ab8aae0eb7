/*
 * Turns one EMF text-output record into drawing on the canvas and, when the cache's output mode
 * asks for it, replays the same record on the native device context. DrawTextRun reads the record
 * structure and copies the text bytes and any per-character advances out of the record memory. It
 * then picks glyph-index or character mode, builds a StringFormat, fills an opaque background,
 * reorders right-to-left text with MirrorCharacter, spreads the width difference over the
 * characters and decides on clipping. Each drawing step calls RenderElements with clip regions,
 * bands and decorations first and with null arrays afterwards. A non-identity world transform is
 * prepended to the canvas after saving its state, and the outer finally restores that state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;

namespace LanriVia
{
    internal partial class ElementRenderer : CanvasBase
    {
        /// <summary>
        /// Renders an EMF text output record.
        /// </summary>
        /// <param name="record">Pointer to the record data.</param>
        /// <param name="isUnicode">True if the record text is Unicode.</param>
        private void DrawTextRun(IntPtr record, bool isUnicode)
        {
            // Width and height given to layout rectangles so that layout is not limited by their
            // size; the value is int.MaxValue as a float.
            const float Unbounded = 2147483647f;

            TextItem textItem = (TextItem)this.ReadStructure(record, typeof(TextItem));
            Font gdiFont = this.GetCache().CurrentFont();
            FontSpec fontSpec = this.GetCache().CurrentFontSpec();
            // True only when no GDI Font is selected but a FontSpec is; it later selects the brush
            // descriptor, the font resource and the right-to-left path from the spec.
            bool useFontSpec = gdiFont == null && fontSpec != null;
            RectangleF bounds = FontBounds.ToRectangle(textItem.Bounds);
            bool transformApplied = false;
            // Set only inside the transform branch; the outer finally restores it only when
            // transformApplied is true.
            GraphicsState savedState = null;

            try
            {
                // apply a rotated or scaled world transform
                MatrixElements worldTransform = default(MatrixElements);
                // The branch runs only when GetWorldTransform succeeds and the linear part differs
                // from identity, so a pure translation (M11=1, M12=0, M21=0, M22=1 with nonzero Dx
                // or Dy) is not applied here.
                if (GdiNative.GetWorldTransform(this.GetCache().Hdc(), ref worldTransform)
                    && (worldTransform.M11 != 1f || worldTransform.M12 != 0f || worldTransform.M21 != 0f || worldTransform.M22 != 1f))
                {
                    try
                    {
                        // Saved before the clip and matrix change the canvas, so the finally block
                        // or the catch below can return to this state.
                        savedState = this.GetCanvas().SaveState();
                        if (clipEnabled)
                            this.RenderElements(this.renderContext.ClipManager().GetClipRegions((double)(this.renderContext.OffsetY() + bounds.Y),
                                this.renderContext.Layout().Rotation, (double)bounds.Height));
                        if (this.renderContext.Bands().Count() > 0)
                            this.RenderElements(this.renderContext.Bands().GetRuns(this.renderContext.Layout().Rotation, (double)bounds.X,
                                (double)(this.renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height));
                        if (this.renderContext.Decorations().Count() > 0)
                            this.RenderElements(this.renderContext.Decorations().GetRuns(this.renderContext.Layout().Rotation, (double)bounds.X,
                                (double)(this.renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height));

                        // The clip is the text bounds grown by 5 in each direction, for example
                        // bounds at (10,10) of size 100x20 give a 105x25 clip, intersected with
                        // the existing clip.
                        RectangleF transformClip = new RectangleF(bounds.X, bounds.Y, bounds.Width + 5f, bounds.Height + 5f);
                        this.GetCanvas().ClipToRectangle(transformClip, CombineMode.Intersect);
                        (this.GetCanvas() as RepeatingCanvasRenderer2).ApplyClip();

                        // These null calls pair with the RenderElements calls above, after the
                        // clip has been applied.
                        if (clipEnabled)
                            this.RenderElements((ClipRegion[])null);
                        this.RenderElements((BandRun[])null);
                        this.RenderElements((DecorationRun[])null);

                        // Prepend makes the record's transform act before the canvas's existing
                        // transform; the Matrix is disposed once it has been applied.
                        using (Matrix matrix = new Matrix(worldTransform.M11, worldTransform.M12, worldTransform.M21, worldTransform.M22,
                            worldTransform.Dx, worldTransform.Dy))
                            this.GetCanvas().ApplyMatrixTransform(matrix, MatrixOrder.Prepend);
                        // Tells later steps to keep advances and the reference point in logical
                        // units, since the canvas matrix now maps them.
                        transformApplied = true;
                    }
                    catch
                    {
                        // On failure the element calls are reset and the saved state restored;
                        // savedState is cleared so the finally block does not restore it twice,
                        // and the text is then drawn without the transform.
                        if (clipEnabled)
                            this.RenderElements((ClipRegion[])null);
                        this.RenderElements((BandRun[])null);
                        this.RenderElements((DecorationRun[])null);
                        if (savedState != null)
                        {
                            this.GetCanvas().RestoreState(savedState);
                            savedState = null;
                        }
                    }
                }

                // extract the text bytes
                int charCount = textItem.Text.CharCount;
                // StringOffset is reduced by two RecordFieldSize units before being added to
                // record, so the offset is taken relative to a point that many fields before the
                // pointer.
                int offset = textItem.Text.StringOffset - 2 * CanvasBase.RecordFieldSize;
                // Unicode text uses two bytes per character, ANSI one, so 5 characters read 10
                // bytes or 5 bytes.
                int byteCount = isUnicode ? charCount * 2 : charCount;
                byte[] textBytes = new byte[byteCount];
                Marshal.Copy(new IntPtr(record.ToInt64() + offset), textBytes, 0, byteCount);

                // extract the character advances
                float[] advances = null;
                // Stays -1 when the record has no advances; totalWidth then falls back to 0
                // because advances is null.
                float totalAdvance = -1f;
                if (textItem.Text.DxOffset > 0)
                {
                    // The advance array uses the same offset adjustment and holds one int per
                    // character.
                    offset = textItem.Text.DxOffset - 2 * CanvasBase.RecordFieldSize;
                    int[] dx = new int[charCount];
                    Marshal.Copy(new IntPtr(record.ToInt64() + offset), dx, 0, charCount);
                    advances = new float[dx.Length];
                    totalAdvance = 0f;
                    for (int i = 0; i < dx.Length; i++)
                    {
                        // Without a transform each advance goes through ConvertWidth; with one the
                        // raw logical value is kept. For dx {10,12,8} untransformed, totalAdvance
                        // is the sum of the three converted widths.
                        advances[i] = transformApplied ? dx[i] : this.ConvertWidth((float)dx[i]);
                        totalAdvance += advances[i];
                    }
                }

                bool glyphMode = false;
                ushort[] glyphs = null;
                string text = string.Empty;
                bool hasWideChars = false;
                TextFlags flags = (TextFlags)textItem.Text.Options;
                bool rightToLeft = (flags & TextFlags.RtlReading) != 0;

                // Glyph mode needs both the glyph-index flag and some font; the bytes are then
                // read as 16-bit glyph indices, and an empty result draws nothing.
                if ((flags & TextFlags.GlyphIndex) != 0 && (gdiFont != null || fontSpec != null))
                {
                    glyphMode = true;
                    glyphs = this.BytesToUShorts(textBytes);
                    if (glyphs == null || glyphs.Length == 0)
                        return;
                    // Forced true in glyph mode; in character mode it is set only when a character
                    // is above 255.
                    hasWideChars = true;
                }
                else
                {
                    // Non-Unicode text is decoded with the system default ANSI code page.
                    text = isUnicode ? Encoding.Unicode.GetString(textBytes) : Encoding.Default.GetString(textBytes);
                    if (text == null || text.Length == 0)
                        return;
                    foreach (char c in text)
                    {
                        if (c > 255)
                        {
                            hasWideChars = true;
                            break;
                        }
                    }
                }

                // skip empty bounds
                if (textItem.Bounds.Width() < 0 && textItem.Bounds.Height() < 0)
                {
                    // A record whose width and height are both negative is skipped only when its
                    // location is also (0,0).
                    Point location = textItem.Bounds.Location();
                    if (location.X == 0 && location.Y == 0)
                        return;
                }
                // A zero height ends the method before drawing and before the native replay; the
                // outer finally still runs.
                if (textItem.Bounds.Height() == 0)
                    return;

                // Starts at the bounds' top-left with unbounded size; the location may be replaced
                // by the origin that CreateStringFormat computes.
                RectangleF layoutRect = new RectangleF((float)textItem.Bounds.Left, (float)textItem.Bounds.Top, Unbounded, Unbounded);
                PointF reference = NativePoint.ToPointF(textItem.Text.Reference);
                // The reference point is converted to device units unless the canvas matrix
                // already maps logical coordinates.
                PointF origin = transformApplied ? reference : this.LogicalToDevicePoint(reference);

                // Stays default when neither a GDI font nor a FontSpec is available.
                TextBrushInfo brushInfo = default(TextBrushInfo);
                if (gdiFont != null)
                    brushInfo = this.MeasureFont(gdiFont);
                else if (useFontSpec)
                    brushInfo = fontSpec.FontFile().Descriptor();

                PointF textOrigin = origin;
                bool useOrigin = true;
                // CreateStringFormat may change textOrigin and useOrigin through ref; the layout
                // rectangle moves to textOrigin when useOrigin is set or a transform is applied.
                StringFormat format = this.CreateStringFormat(text, brushInfo, ref textOrigin, glyphMode, ref useOrigin);
                if (useOrigin || transformApplied)
                    layoutRect.Location = textOrigin;

                int options = textItem.Text.Options;
                // Either of the option bits 2 and 4 removes NoClip; bit 2 also fills the bounds
                // with the cache's background color.
                if ((options & 6) != 0)
                {
                    format.FormatFlags &= ~StringFormatFlags.NoClip;
                    if ((options & 2) != 0)
                    {
                        // fill the opaque background
                        using (Brush backgroundBrush = new SolidBrush(this.GetCache().BackgroundColor()))
                        {
                            RectangleF fillRect = bounds;
                            bool excluded = false;
                            // The fill is skipped when the exclusion set reports the area, with
                            // OffsetY added to the vertical position.
                            if (this.renderContext.Exclusions().Count() > 0)
                                excluded = this.renderContext.Exclusions().IsExcluded((double)fillRect.X,
                                    (double)(this.renderContext.OffsetY() + fillRect.Y), (double)fillRect.Width, (double)fillRect.Height);
                            if (!excluded)
                            {
                                if (clipEnabled)
                                    this.RenderElements(this.renderContext.ClipManager().GetClipRegions((double)(this.renderContext.OffsetY() + fillRect.Y),
                                        this.renderContext.Layout().Rotation, (double)fillRect.Height));
                                if (this.renderContext.Bands().Count() > 0)
                                    this.RenderElements(this.renderContext.Bands().GetRuns(this.renderContext.Layout().Rotation, (double)fillRect.X,
                                        (double)(this.renderContext.OffsetY() + fillRect.Y), (double)fillRect.Width, (double)fillRect.Height));
                                if (this.renderContext.Decorations().Count() > 0)
                                    this.RenderElements(this.renderContext.Decorations().GetRuns(this.renderContext.Layout().Rotation, (double)fillRect.X,
                                        (double)(this.renderContext.OffsetY() + fillRect.Y), (double)fillRect.Width, (double)fillRect.Height));

                                // Fills the untransformed bounds between the element setup and the
                                // null resets.
                                this.GetCanvas().FillRectangles(backgroundBrush, new RectangleF[] { bounds });

                                if (clipEnabled)
                                    this.RenderElements((ClipRegion[])null);
                                this.RenderElements((BandRun[])null);
                                this.RenderElements((DecorationRun[])null);
                            }
                        }
                    }
                }
                else
                {
                    // With neither bit set the text may overflow the layout rectangle: no
                    // clipping, no wrapping, no trimming.
                    format.FormatFlags |= StringFormatFlags.NoClip;
                    format.FormatFlags |= StringFormatFlags.NoWrap;
                    format.Trimming = StringTrimming.None;
                }

                if (rightToLeft)
                    format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

                // Absolute sum of the advances, or 0 when the record has none.
                float totalWidth = advances != null ? Math.Abs(totalAdvance) : 0f;

                // right to left text
                if (rightToLeft && (!glyphMode || glyphs.Length > 1))
                {
                    // Untransformed glyph runs, or text with positive bounds width, start at the
                    // bounds' left edge.
                    if (!transformApplied && (glyphMode || bounds.Width > 0f))
                    {
                        layoutRect = new RectangleF(new PointF(bounds.X, layoutRect.Y), new SizeF(Unbounded, Unbounded));
                    }
                    else
                    {
                        // Otherwise the left edge moves back by every advance except the last, for
                        // example advances {10,12,8} give 30 - 8 = 22 left of layoutRect.X.
                        float left = advances == null ? layoutRect.X : layoutRect.X - (totalWidth - Math.Abs(advances[advances.Length - 1]));
                        layoutRect = new RectangleF(new PointF(left, layoutRect.Y), new SizeF(Unbounded, Unbounded));
                    }

                    bool isBracket;
                    if (glyphMode)
                    {
                        // Glyph indices are reversed but not mirrored.
                        ushort[] reversedGlyphs = new ushort[glyphs.Length];
                        for (int i = glyphs.Length - 1; i >= 0; i--)
                            reversedGlyphs[glyphs.Length - 1 - i] = glyphs[i];
                        glyphs = reversedGlyphs;
                    }
                    else if (!hasWideChars || useFontSpec)
                    {
                        // Narrow text, or any text with a FontSpec, is reversed and each bracket
                        // or quote mirrored, so "(ab" becomes "ba)".
                        char[] sourceChars = text.ToCharArray();
                        char[] reversedChars = new char[sourceChars.Length];
                        for (int i = sourceChars.Length - 1; i >= 0; i--)
                            reversedChars[sourceChars.Length - 1 - i] = MirrorCharacter(sourceChars[i], out isBracket);
                        text = new string(reversedChars);
                    }
                    else
                    {
                        // Text with characters above 255 keeps its order and only mirrors brackets
                        // and quotes; a new string is made only when something changed.
                        char[] sourceChars = text.ToCharArray();
                        char[] mirroredChars = new char[sourceChars.Length];
                        bool changed = false;
                        for (int i = 0; i < sourceChars.Length; i++)
                        {
                            mirroredChars[i] = MirrorCharacter(sourceChars[i], out isBracket);
                            if (mirroredChars[i] != sourceChars[i])
                                changed = true;
                        }
                        if (changed)
                            text = new string(mirroredChars);
                    }
                }

                // compute the extra spacing between characters
                float charSpacing = 0f;
                try
                {
                    // The difference between record and measured width is spread over count - 1
                    // gaps, for example totalWidth 30, measured 24 and 4 characters give a spacing
                    // of 2.
                    int count = glyphMode ? glyphs.Length : text.Length;
                    TextFont textFont;
                    if (useFontSpec)
                        textFont = ((RepeatingCanvasRenderer2)this.GetCanvas()).CreateFromSource(fontSpec);
                    else if (glyphMode)
                        textFont = ((RepeatingCanvasRenderer2)this.GetCanvas()).CreateGlyphResource(glyphs, gdiFont);
                    else
                        textFont = ((RepeatingCanvasRenderer2)this.GetCanvas()).CreateFontResource(text, gdiFont);

                    SizeF measured;
                    // With clipping enabled the first clip region's canvas measures the text,
                    // otherwise the page does; the result is in points and is converted to pixels.
                    if (clipEnabled)
                        measured = this.renderContext.ClipManager().Regions()[0].Canvas().MeasureText(text, glyphs, glyphMode, textFont, (RenderContext)null);
                    else
                        measured = ((RepeatingCanvasRenderer2)this.GetCanvas()).Page().MeasureText(text, glyphs, glyphMode, textFont, (RenderContext)null);

                    float measuredWidth = PdfUtilities.ConvertUnits(measured.Width, LayoutSettings.Point, LayoutSettings.Pixel);
                    float difference = 0f;
                    // Compared only when the record supplies advances; any exception while
                    // measuring leaves the spacing at 0.
                    if (totalWidth > 0f)
                        difference = totalWidth - measuredWidth;
                    if (difference != 0f && count > 1)
                        charSpacing = difference / (count - 1);
                }
                catch
                {
                    charSpacing = 0f;
                }

                // clip the text when the advances do not fit the bounds
                RectangleF clipRect = RectangleF.Empty;
                bool clipAllowed = true;
                if (this.renderContext != null && this.renderContext.Layout() != null)
                    clipAllowed = this.renderContext.Layout().AllowTextClipping;
                // A clip rectangle is considered only when the layout allows it, the cache has no
                // character spacing, no transform is applied, and for right-to-left text only in
                // glyph mode or with positive bounds width.
                if (clipAllowed && this.GetCache().CharacterSpacing() == 0f && !transformApplied
                    && (!rightToLeft || glyphMode || bounds.Width > 0f))
                {
                    // The tolerance is 25 for right-to-left text and 15 otherwise, so advances
                    // totalling 130 against bounds 100 wide count as a mismatch.
                    bool widthMismatch = totalWidth > 0f && Math.Abs(totalWidth - bounds.Width) > (rightToLeft ? 25 : 15);
                    bool belowBounds = layoutRect.Y > bounds.Bottom;
                    if (widthMismatch || belowBounds)
                    {
                        clipRect = bounds;
                        // The clip is the bounds plus 1 in the direction that triggered it and
                        // plus 5 in the other.
                        clipRect.Width = clipRect.Width + (widthMismatch ? 1 : 5);
                        clipRect.Height = clipRect.Height + (belowBounds ? 1 : 5);
                    }
                }

                // draw the text
                try
                {
                    // The text uses the same exclusion check and element setup as the background
                    // fill.
                    RectangleF textBounds = bounds;
                    bool excluded = false;
                    if (this.renderContext.Exclusions().Count() > 0)
                        excluded = this.renderContext.Exclusions().IsExcluded((double)textBounds.X,
                            (double)(this.renderContext.OffsetY() + textBounds.Y), (double)textBounds.Width, (double)textBounds.Height);
                    if (!excluded)
                    {
                        if (clipEnabled)
                            this.RenderElements(this.renderContext.ClipManager().GetClipRegions((double)(this.renderContext.OffsetY() + textBounds.Y),
                                this.renderContext.Layout().Rotation, (double)textBounds.Height));
                        if (this.renderContext.Bands().Count() > 0)
                            this.RenderElements(this.renderContext.Bands().GetRuns(this.renderContext.Layout().Rotation, (double)textBounds.X,
                                (double)(this.renderContext.OffsetY() + textBounds.Y), (double)textBounds.Width, (double)textBounds.Height));
                        if (this.renderContext.Decorations().Count() > 0)
                            this.RenderElements(this.renderContext.Decorations().GetRuns(this.renderContext.Layout().Rotation, (double)textBounds.X,
                                (double)(this.renderContext.OffsetY() + textBounds.Y), (double)textBounds.Width, (double)textBounds.Height));

                        this.DrawText(text, gdiFont, fontSpec, useFontSpec, glyphs, glyphMode, format, layoutRect, brushInfo,
                            charSpacing, useOrigin, clipRect);

                        if (clipEnabled)
                            this.RenderElements((ClipRegion[])null);
                        this.RenderElements((BandRun[])null);
                        this.RenderElements((DecorationRun[])null);
                    }
                }
                catch
                {
                    // A drawing failure is swallowed after the element calls are reset with null
                    // arrays.
                    if (clipEnabled)
                        this.RenderElements((ClipRegion[])null);
                    this.RenderElements((BandRun[])null);
                    this.RenderElements((DecorationRun[])null);
                }
                finally
                {
                    // The StringFormat is disposed whether drawing succeeds or fails.
                    format.Dispose();
                }

                // replay the record on the native device context
                if (((int)this.GetCache().OutputMode() & 1) > 0)
                {
                    // When bit 1 of the output mode is set, ExtTextOut replays the record on the
                    // cache's device context with the original reference, options, rectangle and
                    // advance pointer; glyph bytes are decoded as Unicode so each 16-bit index
                    // stays one char.
                    offset = textItem.Text.DxOffset - 2 * CanvasBase.RecordFieldSize;
                    IntPtr dxPointer = textItem.Text.DxOffset > 0 ? new IntPtr(record.ToInt64() + offset) : IntPtr.Zero;
                    string nativeText = isUnicode || glyphMode ? Encoding.Unicode.GetString(textBytes) : Encoding.Default.GetString(textBytes);
                    NativePoint nativeReference = textItem.Text.Reference;
                    CanvasBase.CheckResult(GdiNative.ExtTextOut(this.GetCache().Hdc(), nativeReference.X, nativeReference.Y,
                        textItem.Text.Options, ref textItem.Text.Rectangle, nativeText, nativeText.Length, dxPointer));
                }
            }
            finally
            {
                // Restores only when the transform was applied; the catch path has already
                // restored and cleared savedState otherwise.
                if (transformApplied && savedState != null)
                    this.GetCanvas().RestoreState(savedState);
            }
        }

        /// <summary>
        /// Returns the mirrored form of a bracket or quotation character.
        /// </summary>
        /// <param name="c">The character to mirror.</param>
        /// <param name="isBracket">True if the character is a round, square or curly bracket.</param>
        /// <returns>The mirrored character, or the character itself.</returns>
        private static char MirrorCharacter(char c, out bool isBracket)
        {
            // isBracket is true only for round, square and curly brackets; angle brackets and
            // guillemets are mirrored but report false.
            isBracket = true;
            switch (c)
            {
                case '(':
                    return ')';
                case ')':
                    return '(';
                case '[':
                    return ']';
                case ']':
                    return '[';
                case '{':
                    return '}';
                case '}':
                    return '{';
            }

            isBracket = false;
            switch (c)
            {
                case '<':
                    return '>';
                case '>':
                    return '<';
                case '«':
                    return '»';
                case '»':
                    return '«';
            }
            // Any other character comes back unchanged.
            return c;
        }
    }
}
