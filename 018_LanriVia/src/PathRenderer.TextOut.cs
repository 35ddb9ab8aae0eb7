/*
 * Replays an extended text output record onto the renderer's graphics surface. DrawTextRecord
 * reads the record header, then the text and advance arrays that follow it, and chooses between
 * glyph indices and decoded text. When the device's world transform is not the identity, it saves
 * the graphics state, flushes the pending path and prepends that transform, so later coordinates
 * stay in record units. It then builds a StringFormat, handles right-to-left reversal and bracket
 * mirroring, derives a per-character spacing from the recorded advances, may fill an opaque
 * background, and calls DrawString. Around each fill or draw it sets the segments, page boxes and
 * page frames that match the target rectangle, and clears them afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;

namespace LanriVia
{
    internal partial class PathRenderer : IPathRenderer
    {
        #region Private methods

        /// <summary>
        /// Draws the text of an extended text output record
        /// </summary>
        /// <param name="recordPointer">the record data</param>
        /// <param name="isUnicode">true when the record text is Unicode</param>
        private void DrawTextRecord(IntPtr recordPointer, bool isUnicode)
        {
            // The fixed header of the record is read first. Its Text part supplies the offsets,
            // counts and options used below, and its Bounds field gives the rectangle used for
            // clipping, background fill and lookups.
            TextElement sdcObj = (TextElement)this.ReadStructure(recordPointer, typeof(TextElement));

            // The device state may hold a managed Font, a FontHandle, both or neither. The later
            // choice between glyph output, font-handle output and plain text depends on which of
            // these is present.
            Font font = this.GetDeviceState().GetFont();

            FontHandle fg = this.GetDeviceState().GetFontHandle();

            // Font-handle output is used only when there is no managed Font. If both are set, the
            // Font wins. If neither is set, this stays false and glyph output is ruled out further
            // down.
            bool useFontHandle = font == null && fg != null;

            // This rectangle drives clipping, the opaque background, excluded-area checks and the
            // segment, box and frame lookups. DrawString itself is positioned by textRect, which
            // is built separately.
            RectangleF actualRect = BoundsCalculator.ToRectangleF(sdcObj.Bounds);

            // Becomes true only after the world transform has been prepended without error. From
            // then on, advances and the start point are left unscaled, because the graphics
            // transform maps them.
            bool transformed = false;

            // Stays null unless the transform branch saves state. It is reset to null when that
            // branch fails, so the outer finally restores only a state that is still pending.
            GraphicsState savedState = null;

            try
            {
                MatrixData gTransform = default(MatrixData);

                // The transform path is taken only when the world transform can be read and its
                // 2x2 part is not the identity. A pure translation, with an identity 2x2 part and
                // any Dx/Dy, is treated like no transform at all.
                if (GdiNative.GetWorldTransform(this.GetDeviceState().GetHdc(), ref gTransform) &&
                    !(gTransform.M11 == 1.0f && gTransform.M12 == 0 && gTransform.M21 == 0 && gTransform.M22 == 1.0f))
                {
                    // transform

                    try
                    {
                        // The state is saved before the clip and the transform are changed.
                        // Restoring it in the catch block, or in the outer finally, undoes both
                        // together.
                        savedState = this.GetGraphics().Save();

                        if (this.isActive)
                        {
                            // Segments are looked up by the record's vertical span. The span is
                            // shifted by the context's Y offset, so the lookup runs in the same
                            // coordinates the layout uses for this page.
                            LayoutSegment[] segments = this.renderContext.GetSegmentLayout().FindSegments(
                                (double)(this.renderContext.GetOffsetY() + actualRect.Y),
                                this.renderContext.GetSettings().PageIndex, (double)actualRect.Height);

                            this.SetSegments(segments);
                        }

                        // The lookup runs only when at least one box is registered, which avoids a
                        // search on pages that have none. Page frames below follow the same
                        // pattern.
                        if (this.renderContext.GetPageBoxes().GetCount() > 0)
                        {
                            PageBox[] pageBoxes = this.renderContext.GetPageBoxes().FindIntersecting(
                                this.renderContext.GetSettings().PageIndex, (double)actualRect.X,
                                (double)(this.renderContext.GetOffsetY() + actualRect.Y),
                                (double)actualRect.Width, (double)actualRect.Height);

                            this.SetPageBoxes(pageBoxes);
                        }

                        if (this.renderContext.GetPageFrames().GetCount() > 0)
                        {
                            PageFrame[] pageFrames = this.renderContext.GetPageFrames().FindIntersecting(
                                this.renderContext.GetSettings().PageIndex, (double)actualRect.X,
                                (double)(this.renderContext.GetOffsetY() + actualRect.Y),
                                (double)actualRect.Width, (double)actualRect.Height);

                            this.SetPageFrames(pageFrames);
                        }

                        // The clip is padded by 5 units in width and height. For bounds of 10,20
                        // with size 100x12, the clip is 10,20 with size 105x17, so glyphs that
                        // stick out slightly past the recorded bounds are not cut off.
                        RectangleF clipRect = new RectangleF(actualRect.X, actualRect.Y, actualRect.Width + 5f, actualRect.Height + 5f);

                        this.GetGraphics().SetClip(clipRect, CombineMode.Intersect);

                        (this.GetGraphics() as ElementPainter).DrawPath();

                        if (this.isActive)
                        {
                            // The lookups set above are cleared right after the pending path is
                            // drawn. If they were left in place, a later draw outside this text's
                            // rectangle would use them.
                            this.SetSegments((LayoutSegment[])null);
                        }

                        this.SetPageBoxes((PageBox[])null);
                        this.SetPageFrames((PageFrame[])null);

                        using (Matrix xform = new Matrix(gTransform.M11, gTransform.M12, gTransform.M21, gTransform.M22, gTransform.Dx, gTransform.Dy))
                        {
                            // Prepend applies the record's world transform to coordinates before
                            // the existing page transform. Record-space points then pass through
                            // both, so later code can use them without ScaleToPage or
                            // TransformPoint.
                            this.GetGraphics().MultiplyTransform(xform, MatrixOrder.Prepend);
                        }

                        transformed = true;
                    }
                    catch
                    {
                        // Any failure while setting up the transform is swallowed. Lookups are
                        // cleared and the state is restored, and the text is then drawn
                        // untransformed, with transformed still false.
                        if (this.isActive)
                        {
                            this.SetSegments((LayoutSegment[])null);
                        }

                        this.SetPageBoxes((PageBox[])null);
                        this.SetPageFrames((PageFrame[])null);

                        if (savedState != null)
                        {
                            this.GetGraphics().Restore(savedState);
                            savedState = null;
                        }
                    }
                }

                int charCount = sdcObj.Text.CharCount;

                // Offsets in the record are counted from a point two ints before recordPointer, so
                // that size is subtracted. With IntSize 4 and a StringOffset of 76, the text
                // starts 68 bytes after recordPointer.
                int stringStart = sdcObj.Text.StringOffset - 2 * IPathRenderer.IntSize;

                IntPtr textBufferPointer = new IntPtr(recordPointer.ToInt64() + stringStart);

                // Unicode records store two bytes per character and ANSI records one. So 10
                // characters take 20 or 10 bytes.
                int textBufferLength = isUnicode ? charCount * 2 : charCount;

                byte[] textBuffer = new byte[textBufferLength];

                Marshal.Copy(textBufferPointer, textBuffer, 0, textBufferLength);

                int[] lpDx = null;
                float[] lpDxF = null;

                // A value of -1 marks that there is no advance array. It is replaced by the
                // running sum once the advances have been read.
                float actualWidth = -1;

                // An offset of 0 means the record has no per-character advances. lpDx and lpDxF
                // then stay null, and the printed width counts as 0 further on.
                if (sdcObj.Text.DxOffset > 0)
                {
                    int dxStart = sdcObj.Text.DxOffset - 2 * IPathRenderer.IntSize;

                    IntPtr dxPointer = new IntPtr(recordPointer.ToInt64() + dxStart);

                    lpDx = new int[charCount];

                    // One int advance is read per character, at the same header-relative offset
                    // rule used for the text.
                    Marshal.Copy(dxPointer, lpDx, 0, charCount);

                    int lpDxLength = lpDx.Length;

                    lpDxF = new float[lpDxLength];

                    actualWidth = 0f;

                    for (int i = 0; i < lpDxLength; i++)
                    {
                        // Without a transform, each advance is scaled into page units here. With
                        // one, the raw record value is kept, because the graphics transform scales
                        // it. The scaled values are summed, so advances of 10, 12 and 8 give a
                        // total width of 30 in whatever units they end up in.
                        lpDxF[i] = transformed ? lpDx[i] : this.ScaleToPage((float)lpDx[i]);

                        actualWidth += lpDxF[i];
                    }
                }

                bool useGlyphs = false;

                ushort[] glyphs = null;

                string text = string.Empty;

                bool hasWideChars = false;

                TextFlags textFlags = (TextFlags)sdcObj.Text.Options;

                bool isReversedText = (textFlags & TextFlags.RightToLeft) != 0;

                // The glyph-index flag is honoured only when some font exists. Without a Font or a
                // FontHandle, the buffer is decoded as text even if the flag is set.
                if ((textFlags & TextFlags.GlyphIndex) != 0 && (font != null || fg != null))
                {
                    useGlyphs = true;

                    glyphs = this.ToGlyphIndices(textBuffer);

                    // A record whose buffer yields no glyph indices draws nothing. The return
                    // still runs the outer finally.
                    if (glyphs == null || glyphs.Length == 0)
                    {
                        return;
                    }

                    // Glyph output always counts as wide. This flag is read again only in the
                    // reversal branch, which glyphs reach before they would test it.
                    hasWideChars = true;
                }
                else
                {
                    useGlyphs = false;

                    // ANSI records are decoded with Encoding.Default, so their result depends on
                    // the runtime's default encoding. Unicode records are decoded as UTF-16LE.
                    text = isUnicode ? Encoding.Unicode.GetString(textBuffer) : Encoding.Default.GetString(textBuffer);

                    if (text == null || text.Length == 0)
                    {
                        return;
                    }

                    char[] chars = text.ToCharArray();

                    int i = 0;

                    while (i < chars.Length)
                    {
                        // Scanning stops at the first character above 255. Only the presence of
                        // such a character matters, and it later picks in-place mirroring over
                        // full reversal for right-to-left text.
                        if (chars[i] > 255)
                        {
                            hasWideChars = true;

                            break;
                        }

                        i++;
                    }
                }

                // Bounds with negative width and height at the origin, or with zero height, are
                // taken as nothing to draw, and the method returns before any format or
                // measurement work.
                if (sdcObj.Bounds.GetWidth() < 0 && sdcObj.Bounds.GetHeight() < 0 &&
                    sdcObj.Bounds.GetLocation().X == 0 && sdcObj.Bounds.GetLocation().Y == 0)
                {
                    return;
                }

                if (sdcObj.Bounds.GetHeight() == 0)
                {
                    return;
                }

                // The layout rectangle gets an int.MaxValue size, so StringFormat never wraps or
                // trims against its edges. Only its location matters from here on.
                RectangleF textRect = new RectangleF((float)sdcObj.Bounds.Left, (float)sdcObj.Bounds.Top, int.MaxValue, int.MaxValue);

                PointF textStartPoint = PointRecord.ToPointF(sdcObj.Text.Reference);

                // Without a transform, the reference point is mapped to page coordinates here.
                // With one, the raw record point is kept, because the prepended transform maps it.
                PointF alignedTextStartPoint = transformed ? textStartPoint : this.TransformPoint(textStartPoint);

                FontData destinationFont = default(FontData);

                // A managed Font is turned into font data here. A FontHandle supplies its source's
                // data instead. With neither, destinationFont keeps its default value.
                if (font != null)
                {
                    destinationFont = this.CreateFontHandle(font);
                }
                else if (useFontHandle)
                {
                    destinationFont = fg.GetFontSource().GetFontData();
                }

                PointF alignedLineStartSF = alignedTextStartPoint;

                bool newPatch = true;

                // PrepareFormat may move alignedLineStartSF for the text alignment, and it reports
                // through newPatch whether this text starts a new run.
                StringFormat sf = this.PrepareFormat(text,
                    destinationFont,
                    ref alignedLineStartSF,
                    useGlyphs,
                    ref newPatch);

                // The layout rectangle moves to the aligned start point only for a new run or
                // under a transform. Otherwise it stays at the top-left of the bounds.
                if (newPatch || transformed)
                {
                    textRect.Location = alignedLineStartSF;
                }

                int sdcFormat = sdcObj.Text.Options;

                // When either option bit 2 or bit 4 is set, NoClip is cleared so the string format
                // clips. Only bit 2 also paints a background rectangle in the device background
                // colour.
                if ((sdcFormat & 6) != 0)
                {
                    sf.FormatFlags &= ~StringFormatFlags.NoClip;

                    if ((sdcFormat & 2) != 0)
                    {
                        SolidBrush backgroundBrush = new SolidBrush(this.GetDeviceState().GetBackgroundColor());

                        try
                        {
                            RectangleF quadrilateral = actualRect;

                            bool excluded = false;

                            // The background fill is skipped when the bounds, shifted by the Y
                            // offset, fall inside an excluded area. With no excluded areas, the
                            // check is not made.
                            if (this.renderContext.GetExcludedAreas().GetCount() > 0)
                            {
                                excluded = this.renderContext.GetExcludedAreas().Contains((double)quadrilateral.X,
                                    (double)(this.renderContext.GetOffsetY() + quadrilateral.Y),
                                    (double)quadrilateral.Width, (double)quadrilateral.Height);
                            }

                            if (!excluded)
                            {
                                if (this.isActive)
                                {
                                    LayoutSegment[] segments = this.renderContext.GetSegmentLayout().FindSegments(
                                        (double)(this.renderContext.GetOffsetY() + quadrilateral.Y),
                                        this.renderContext.GetSettings().PageIndex, (double)quadrilateral.Height);

                                    this.SetSegments(segments);
                                }

                                if (this.renderContext.GetPageBoxes().GetCount() > 0)
                                {
                                    PageBox[] pageBoxes = this.renderContext.GetPageBoxes().FindIntersecting(
                                        this.renderContext.GetSettings().PageIndex, (double)quadrilateral.X,
                                        (double)(this.renderContext.GetOffsetY() + quadrilateral.Y),
                                        (double)quadrilateral.Width, (double)quadrilateral.Height);

                                    this.SetPageBoxes(pageBoxes);
                                }

                                if (this.renderContext.GetPageFrames().GetCount() > 0)
                                {
                                    PageFrame[] pageFrames = this.renderContext.GetPageFrames().FindIntersecting(
                                        this.renderContext.GetSettings().PageIndex, (double)quadrilateral.X,
                                        (double)(this.renderContext.GetOffsetY() + quadrilateral.Y),
                                        (double)quadrilateral.Width, (double)quadrilateral.Height);

                                    this.SetPageFrames(pageFrames);
                                }

                                // The fill covers exactly the recorded bounds, not the padded
                                // clip, and uses the segments, boxes and frames found just above
                                // for this rectangle.
                                this.GetGraphics().FillRectangles(backgroundBrush, new RectangleF[] { actualRect });

                                if (this.isActive)
                                {
                                    this.SetSegments((LayoutSegment[])null);
                                }

                                this.SetPageBoxes((PageBox[])null);
                                this.SetPageFrames((PageFrame[])null);
                            }
                        }
                        finally
                        {
                            // The brush is disposed in finally, so an exception during the lookups
                            // or the fill does not leave it undisposed.
                            if (backgroundBrush != null)
                            {
                                backgroundBrush.Dispose();
                            }
                        }
                    }
                }
                else
                {
                    // Without the clip and opaque bits, text may overflow its rectangle. NoWrap
                    // and no trimming keep each record on one unbroken line.
                    sf.FormatFlags |= StringFormatFlags.NoClip;

                    sf.FormatFlags |= StringFormatFlags.NoWrap;

                    sf.Trimming = StringTrimming.None;
                }

                if (isReversedText)
                {
                    sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                }

                // The printed width is the absolute sum of the advances, so negative advances from
                // mirrored coordinates still give a positive width. It is 0 when the record has no
                // advance array.
                float printedWidth = lpDxF != null ? Math.Abs(actualWidth) : 0f;

                // A single glyph needs no reordering. Multi-glyph or text runs in right-to-left
                // mode get a new layout origin and reversed or mirrored content.
                if (isReversedText && (!useGlyphs || glyphs.Length > 1))
                {
                    // Untransformed glyph runs, and text runs with a positive bounds width, start
                    // at the left edge of the bounds, keeping the Y already chosen.
                    if (!transformed && (useGlyphs || actualRect.Width > 0f))
                    {
                        textRect = new RectangleF(new PointF(actualRect.Location.X, textRect.Location.Y),
                            new SizeF(int.MaxValue, int.MaxValue));
                    }
                    else
                    {
                        // Otherwise the origin is pulled left by the printed width minus the last
                        // advance. With advances of 10, 12 and 8, the width is 30, so X moves left
                        // by 30 - 8 = 22.
                        textRect = new RectangleF(new PointF(textRect.Location.X - (printedWidth - (lpDxF != null ? Math.Abs(lpDxF[lpDxF.Length - 1]) : 0f)), textRect.Location.Y),
                            new SizeF(int.MaxValue, int.MaxValue));
                    }

                    if (useGlyphs)
                    {
                        // Glyph indices are reversed into a new array, so index 0 becomes the last
                        // glyph. No mirroring applies, because glyph indices are not characters.
                        ushort[] reversedGlyphs = new ushort[glyphs.Length];

                        for (int i = glyphs.Length - 1; i >= 0; i--)
                        {
                            reversedGlyphs[glyphs.Length - 1 - i] = glyphs[i];
                        }

                        glyphs = reversedGlyphs;
                    }
                    else if (!hasWideChars || useFontHandle)
                    {
                        // Text with no character above 255, or text drawn through a font handle,
                        // is reversed outright. Each bracket, angle bracket or guillemet is
                        // swapped for its partner, so "(ab]" becomes "[ba)".
                        char[] sourceChars = text.ToCharArray();

                        char[] reversedChars = new char[sourceChars.Length];

                        for (int i = sourceChars.Length - 1; i >= 0; i--)
                        {
                            int j = sourceChars.Length - 1 - i;

                            reversedChars[j] = sourceChars[i];

                            switch (reversedChars[j])
                            {
                                case '(':
                                    reversedChars[j] = ')';
                                    break;
                                case ')':
                                    reversedChars[j] = '(';
                                    break;
                                case '[':
                                    reversedChars[j] = ']';
                                    break;
                                case ']':
                                    reversedChars[j] = '[';
                                    break;
                                case '{':
                                    reversedChars[j] = '}';
                                    break;
                                case '}':
                                    reversedChars[j] = '{';
                                    break;
                                case '\u00AB':
                                    reversedChars[j] = '\u00BB';
                                    break;
                                case '\u00BB':
                                    reversedChars[j] = '\u00AB';
                                    break;
                                case '<':
                                    reversedChars[j] = '>';
                                    break;
                                case '>':
                                    reversedChars[j] = '<';
                                    break;
                            }
                        }

                        text = new string(reversedChars);
                    }
                    else
                    {
                        // Text with wide characters keeps its order and only has its paired
                        // brackets swapped in place. DirectionRightToLeft is then left to order
                        // the run.
                        char[] sourceChars = text.ToCharArray();

                        char[] mirroredChars = new char[sourceChars.Length];

                        bool mirrored = false;

                        for (int i = 0; i < sourceChars.Length; i++)
                        {
                            mirroredChars[i] = sourceChars[i];

                            switch (mirroredChars[i])
                            {
                                case '(':
                                    mirroredChars[i] = ')';
                                    mirrored = true;
                                    break;
                                case ')':
                                    mirroredChars[i] = '(';
                                    mirrored = true;
                                    break;
                                case '[':
                                    mirroredChars[i] = ']';
                                    mirrored = true;
                                    break;
                                case ']':
                                    mirroredChars[i] = '[';
                                    mirrored = true;
                                    break;
                                case '{':
                                    mirroredChars[i] = '}';
                                    mirrored = true;
                                    break;
                                case '}':
                                    mirroredChars[i] = '{';
                                    mirrored = true;
                                    break;
                                case '\u00AB':
                                    mirroredChars[i] = '\u00BB';
                                    mirrored = true;
                                    break;
                                case '\u00BB':
                                    mirroredChars[i] = '\u00AB';
                                    mirrored = true;
                                    break;
                                case '<':
                                    mirroredChars[i] = '>';
                                    mirrored = true;
                                    break;
                                case '>':
                                    mirroredChars[i] = '<';
                                    mirrored = true;
                                    break;
                            }
                        }

                        // A new string is built only when a swap actually happened. Otherwise the
                        // decoded text is kept as it is.
                        if (mirrored)
                        {
                            text = new string(mirroredChars);
                        }
                    }
                }

                float charSpacing = 0f;

                try
                {
                    // The character count is taken after reversal and mirroring, and since neither
                    // changes the length, it equals the glyph count or the text length.
                    int characterCount = useGlyphs ? glyphs.Length : text.Length;

                    IFont outlineFont = null;

                    // The outline used for measuring follows the same three-way choice as output:
                    // font handle first, then glyphs with a Font, then text with a Font.
                    if (useFontHandle)
                    {
                        outlineFont = ((ElementPainter)this.GetGraphics()).CreateDefaultOutline(fg);
                    }
                    else if (useGlyphs)
                    {
                        outlineFont = ((ElementPainter)this.GetGraphics()).CreateGlyphOutline(glyphs, font);
                    }
                    else
                    {
                        outlineFont = ((ElementPainter)this.GetGraphics()).CreateTextOutline(text, font);
                    }

                    SizeF measuredSize = SizeF.Empty;

                    if (this.isActive)
                    {
                        // On an active layout, the measurer of the first segment entry is used,
                        // which assumes the layout has at least one entry. Otherwise the painter's
                        // own measurer is used.
                        measuredSize = this.renderContext.GetSegmentLayout().GetEntries()[0].GetMeasurer().MeasureText(text, glyphs, useGlyphs, outlineFont, (DrawContext)null);
                    }
                    else
                    {
                        measuredSize = ((ElementPainter)this.GetGraphics()).GetTextMeasurer().MeasureText(text, glyphs, useGlyphs, outlineFont, (DrawContext)null);
                    }

                    // Measurement comes back in pixels and is converted to points, so it can be
                    // compared with the printed width.
                    float measuredWidth = PdfNumberFormatter.ConvertUnits(measuredSize.Width, LayoutMode.Pixel, LayoutMode.Point);

                    float extraWidth = 0f;

                    // Spacing is adjusted only when the record carried advances. Otherwise
                    // extraWidth stays 0 and the text keeps its natural spacing.
                    if (printedWidth > 0f)
                    {
                        extraWidth = printedWidth - measuredWidth;
                    }

                    if (extraWidth != 0f)
                    {
                        if (characterCount > 1)
                        {
                            // The width difference is spread over the gaps between characters. A
                            // printed width of 100 against a measured 94 for 4 characters gives 6
                            // / 3 = 2 per gap, and a negative difference narrows the gaps.
                            charSpacing = extraWidth / (characterCount - 1);
                        }
                        else if (characterCount == 1)
                        {
                            charSpacing = 0f;
                        }
                    }
                }
                catch
                {
                    // Any failure while building the outline or measuring falls back to zero
                    // spacing, and the text is still drawn.
                    charSpacing = 0f;
                }

                RectangleF originalStringRect = RectangleF.Empty;

                // Bounds adjustment is on by default and can be turned off by the settings when a
                // render context with settings exists.
                bool adjustBounds = true;

                if (this.renderContext != null && this.renderContext.GetSettings() != null)
                {
                    adjustBounds = this.renderContext.GetSettings().AdjustTextBounds;
                }

                // Adjustment is skipped for escaped or transformed text, and for right-to-left
                // plain text whose bounds have no positive width, because their drawn box cannot
                // be compared with the bounds.
                if (adjustBounds && this.GetDeviceState().GetEscapement() == 0f && !transformed &&
                    !(isReversedText && !useGlyphs && !(actualRect.Width > 0f)))
                {
                    // Widths count as different only beyond a tolerance of 25 for right-to-left
                    // text and 15 otherwise. A printed width of 120 against bounds 100 wide
                    // qualifies, and 110 does not.
                    bool differentWidth = printedWidth > 0f &&
                        Math.Abs(printedWidth - actualRect.Width) > (isReversedText ? 25 : 15);

                    // Text whose layout Y lies below the bottom of the bounds also triggers an
                    // adjusted rectangle.
                    bool belowBounds = textRect.Y > actualRect.Bottom;

                    if (differentWidth || belowBounds)
                    {
                        originalStringRect = actualRect;

                        // The padding is 1 unit in the dimension that triggered the adjustment and
                        // 5 in the other. When the width differs and the text is not below, a
                        // 100x12 rectangle becomes 101x17.
                        originalStringRect.Width += differentWidth ? 1 : 5;

                        originalStringRect.Height += belowBounds ? 1 : 5;
                    }
                }

                try
                {
                    try
                    {
                        RectangleF drawRect = actualRect;

                        bool excluded = false;

                        // The draw is skipped when its rectangle falls inside an excluded area.
                        // The record then leaves no visible text, though any background fill above
                        // has already been made.
                        if (this.renderContext.GetExcludedAreas().GetCount() > 0)
                        {
                            excluded = this.renderContext.GetExcludedAreas().Contains((double)drawRect.X,
                                (double)(this.renderContext.GetOffsetY() + drawRect.Y),
                                (double)drawRect.Width, (double)drawRect.Height);
                        }

                        if (!excluded)
                        {
                            if (this.isActive)
                            {
                                LayoutSegment[] segments = this.renderContext.GetSegmentLayout().FindSegments(
                                    (double)(this.renderContext.GetOffsetY() + drawRect.Y),
                                    this.renderContext.GetSettings().PageIndex, (double)drawRect.Height);

                                this.SetSegments(segments);
                            }

                            if (this.renderContext.GetPageBoxes().GetCount() > 0)
                            {
                                PageBox[] pageBoxes = this.renderContext.GetPageBoxes().FindIntersecting(
                                    this.renderContext.GetSettings().PageIndex, (double)drawRect.X,
                                    (double)(this.renderContext.GetOffsetY() + drawRect.Y),
                                    (double)drawRect.Width, (double)drawRect.Height);

                                this.SetPageBoxes(pageBoxes);
                            }

                            if (this.renderContext.GetPageFrames().GetCount() > 0)
                            {
                                PageFrame[] pageFrames = this.renderContext.GetPageFrames().FindIntersecting(
                                    this.renderContext.GetSettings().PageIndex, (double)drawRect.X,
                                    (double)(this.renderContext.GetOffsetY() + drawRect.Y),
                                    (double)drawRect.Width, (double)drawRect.Height);

                                this.SetPageFrames(pageFrames);
                            }

                            // DrawString receives the already reversed or mirrored content, the
                            // computed spacing and the adjusted rectangle. originalStringRect
                            // stays Empty when no adjustment applies.
                            this.DrawString(text, font, fg, useFontHandle,
                                glyphs, useGlyphs,
                                sf, textRect, destinationFont,
                                charSpacing,
                                newPatch, originalStringRect);

                            if (this.isActive)
                            {
                                this.SetSegments((LayoutSegment[])null);
                            }

                            this.SetPageBoxes((PageBox[])null);
                            this.SetPageFrames((PageFrame[])null);
                        }
                    }
                    catch
                    {
                        // A failure while drawing is swallowed after the lookups are cleared, so
                        // one bad record does not stop the remaining records from rendering.
                        if (this.isActive)
                        {
                            this.SetSegments((LayoutSegment[])null);
                        }

                        this.SetPageBoxes((PageBox[])null);
                        this.SetPageFrames((PageFrame[])null);
                    }
                }
                finally
                {
                    // The StringFormat from PrepareFormat is disposed here on every path after it
                    // was created.
                    sf.Dispose();
                }

                // When bit 0 of the device's text alignment is set, the record is also passed to
                // ExtTextOut on the device context, with its original reference point, options,
                // rectangle and advances.
                if (((int)this.GetDeviceState().GetTextAlign() & 1) > 0)
                {
                    int dxStart = sdcObj.Text.DxOffset - 2 * IPathRenderer.IntSize;

                    IntPtr dxPointer = new IntPtr(recordPointer.ToInt64() + dxStart);

                    PointRecord reference = sdcObj.Text.Reference;

                    // The text is decoded again from the raw buffer, so the reversal and mirroring
                    // applied for drawing do not reach the native call.
                    string recordText = isUnicode ? Encoding.Unicode.GetString(textBuffer) : Encoding.Default.GetString(textBuffer);

                    // The count is capped at the decoded length, because ANSI decoding can produce
                    // fewer characters than bytes. A zero advance offset passes a null advance
                    // pointer.
                    bool result = GdiNative.ExtTextOut(this.GetDeviceState().GetHdc(), reference.X, reference.Y,
                        sdcObj.Text.Options, ref sdcObj.Text.Rectangle, recordText, Math.Min(charCount, recordText.Length),
                        sdcObj.Text.DxOffset > 0 ? dxPointer : IntPtr.Zero);

                    IPathRenderer.CheckResult(result);
                }
            }
            finally
            {
                // The saved state is restored only on the successful transform path. The failure
                // path has already restored it and set savedState to null.
                if (transformed && savedState != null)
                {
                    this.GetGraphics().Restore(savedState);
                }
            }
        }

        #endregion
    }
}
