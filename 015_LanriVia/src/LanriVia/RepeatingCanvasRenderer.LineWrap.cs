/*
 * Splits text into lines that fit a padded width and draws single lines with alignment, using a
 * shared pair of string buffers. WrapLines calls ReadWord repeatedly to take the next chunk: a
 * line break, a word with its leading spaces, or a piece cut to fit. It adds the chunk widths per
 * line to count lines and find the widest one. DrawLine measures one wrapped line and shifts its x
 * or widens word spacing before handing it to LayoutTextBlock, then restores the spacing. The
 * append helpers write border and text fragments into the primary and secondary buffers, and
 * ResetBuffers empties both.
 */
using System;
using System.Text;
using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// Formatted text draw class.
    /// </summary>
    internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
    {
        /// <summary>
        /// Splits the text in lines that fit in the available width and returns the number of lines.
        /// </summary>
        /// <param name="x">The x coordinate relative to page box origin where to insert the text.</param>
        /// <param name="y">The y coordinate relative to page box origin where to insert the text.</param>
        /// <param name="maxWidth">The maximum available width.</param>
        /// <param name="text">The source text.</param>
        /// <param name="font">The font.</param>
        /// <param name="context">The content.</param>
        /// <param name="maxLineWidth">Receives the width of the widest line including the padding.</param>
        /// <returns>The number of lines the text has been split in.</returns>
        private int WrapLines(float x, float y, float maxWidth, string text, TextFont font, RenderContext context, out float maxLineWidth)
        {
            FontMetrics2 selectorbox = null;

            float padding = 0, lineHeight = 0;

            int num_of_lines_wrote = 0;
            int position = 0;
            // A space character, measured at the start so trimmed leading spaces can later be
            // taken off a word's width.
            char c = ' ';
            float spaceWidth;
            float lineWidth;
            bool newLine;
            ElementParams word;
            string wordText;
            PointF origin;

            if (text == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

            if (font == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

            maxLineWidth = 0;

            // The font must also be a FontMetrics2, since padding and the top and bottom offsets
            // are read from it.
            selectorbox = (object)font as FontMetrics2;
            padding = selectorbox.GetPadding();

            // Padding is removed on both sides, so a maxWidth of 100 with padding 5 leaves 90 for
            // text.
            maxWidth -= (2 * padding);
            maxWidth = PdfUtilities.RoundTo3(maxWidth);

            // With no room left the result is 0 lines, and maxLineWidth stays 0 with no padding
            // added.
            if (maxWidth <= 0)
                return 0;

            lineHeight = ComputeDimension(font, context);

            // Top-down layout, or no context at all, places the first line with the font's top
            // offset; otherwise the bottom offset is used.
            if (context == null || context.IsTopDown())
                origin = this.ToPagePoint(x + padding, y + selectorbox.GetTopOffset());
            else
                origin = this.ToPagePoint(x + padding, y + selectorbox.GetBottomOffset());

            spaceWidth = (float)font.GetCharWidth(' ');
            // The raw glyph width is passed through MeasureTextWidth so the space width reflects
            // the context's settings as well as the font.
            spaceWidth = this.MeasureTextWidth(c.ToString(), spaceWidth, font, context);

            lineWidth = 0;
            y = origin.Y;

            while (position < text.Length)
            {
                // The chunk width is capped at maxWidth, so a chunk wider than the line is split
                // over several passes.
                word = this.ReadWord(position, text, font, maxWidth, context);
                wordText = text.Substring(position, word.GetOffset());

                if (word.IsEnabled())
                {
                    //line break
                    num_of_lines_wrote++;
                    y = AddOrSubtract(y, lineHeight);
                    // An explicit break ends the line and skips past the chunk plus GetLevel()
                    // characters, without adding any width.
                    position += wordText.Length + word.GetLevel();
                    lineWidth = 0;
                    continue;
                }

                // Comparing rounded values keeps float drift from forcing a wrap: with lineWidth
                // 80, chunk 15 and maxWidth 90, the sum 95 exceeds 90 and starts a new line.
                newLine = PdfUtilities.RoundTo3(lineWidth + word.GetScale()) > maxWidth;

                if (newLine)
                {
                    num_of_lines_wrote++;
                    lineWidth = 0;
                    y = AddOrSubtract(y, lineHeight);
                }

                position += wordText.Length + word.GetLevel();

                if (newLine)
                {
                    int length = wordText.Length;
                    // Leading characters of a wrapped chunk are dropped and its width shrinks by
                    // spaceWidth for each one, so "  foo" at width 30 with a space of 5 becomes
                    // width 20.
                    wordText = wordText.TrimStart(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10).ToCharArray());
                    int trimmed = length - wordText.Length;
                    word.SetScale(word.GetScale() - trimmed * spaceWidth);
                }

                lineWidth += word.GetScale();
                lineWidth = PdfUtilities.RoundTo3(lineWidth);
                maxLineWidth = Math.Max(maxLineWidth, lineWidth);

                // The line still open at the end of the text is counted here; a text ending in a
                // break is counted only by the break, and empty text yields 0 lines.
                if (position >= text.Length)
                {
                    num_of_lines_wrote++;
                    break;
                }
            }

            // Padding is added back so the caller gets the full box width of the widest line.
            maxLineWidth = maxLineWidth + 2 * padding;

            return num_of_lines_wrote;
        }

        private void DrawBorders(RenderContext context, RectangleF bounds)
        {
            // Without a context nothing is written to either buffer.
            if (context == null)
            {
                return;
            }

            // The border setup goes into the secondary buffer and the three borders follow, in
            // order, into the primary buffer.
            this.AppendText(context.GetBorderSetup());
            AppendAltText(context.GetFirstBorder());
            AppendAltText(context.GetSecondBorder());
            AppendAltText(context.GetThirdBorder());
        }

        private void AppendText(string text)
        {
            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }

            SecondaryBuffer().Append(text);
        }

        private void AppendTextTo(string text, StringBuilder builder)
        {
            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }

            if (builder == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }

            builder.Append(text);
        }

        private void AppendAltText(string text)
        {
            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }

            PrimaryBuffer().Append(text);
        }

        private void ResetBuffers()
        {
            // Setting Length to 0 empties each StringBuilder in place so later appends start
            // fresh.
            SecondaryBuffer().Length = 0;

            PrimaryBuffer().Length = 0;

            SetRenderer(null);
        }

        /// <summary>
        /// Reads the next word of the text and returns the number of characters read and the width covered by those characters.
        /// </summary>
        /// <param name="start">Index in source string of the first character to read</param>
        /// <param name="text">Source text</param>
        /// <param name="font">Font parameters</param>
        /// <param name="maxWidth">Maximum allowed width to use for the word</param>
        /// <param name="context">Content parameters</param>
        /// <returns>An instance of class that holds the text and numbers of characters that will fit within the maximum allowed width</returns>
        private ElementParams ReadWord(int start, string text, TextFont font, float maxWidth, RenderContext context)
        {
            int breakLength = 0;
            bool break_line = false;
            float width = 0;
            int num_of_char_written;
            bool wordStarted = false;
            int i;
            int count;
            char c;
            bool isSpace;
            float partWidth;
            string first_part_of_word;

            if (text == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            if (font == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            // By default the chunk runs to the end of the text; each branch below shortens it.
            num_of_char_written = text.Length - start;

            for (i = start; i < text.Length; i++)
            {
                count = i - start;
                c = text[i];

                // A newline ends the chunk before it, so "ab\n" returns "ab" with no break, and
                // the newline is handled on the next call.
                if (PdfUtilities.IsNewLine(c))
                {
                    //line break
                    num_of_char_written = count;
                    break_line = i == start;

                    if (break_line)
                    {
                        // A break at the start covers both characters of "\r\n" and one character
                        // otherwise.
                        if (c == '\r' && i < text.Length - 1 && text[i + 1] == '\n')
                            breakLength = 2;
                        else
                            breakLength = 1;
                    }

                    break;
                }

                isSpace = PdfUtilities.IsSpace(c);

                // Leading spaces stay in the chunk and the first space after a word ends it, so "
                // ab cd" returns "  ab".
                if (isSpace && wordStarted)
                {
                    num_of_char_written = count;
                    break;
                }

                if (!isSpace)
                    wordStarted = true;

                // int.MaxValue means no limit, so the per-character measuring is skipped and the
                // chunk is measured once after the loop.
                if (maxWidth != int.MaxValue)
                {
                    partWidth = font.GetTextWidth(text.Substring(start, count + 1));

                    // Non-space characters get a 0.0001 tolerance so a word that fits exactly is
                    // not split by rounding, while spaces are compared without it.
                    if ((isSpace ? partWidth : partWidth - 0.0001f) > maxWidth)
                    {
                        // At least one character is taken even if it alone is too wide, so
                        // WrapLines always advances; if "abcd" is too wide, "abc" is returned with
                        // the width already measured for it.
                        num_of_char_written = count == 0 ? 1 : count;
                        break;
                    }

                    width = partWidth;
                }

                num_of_char_written = count + 1;
            }

            first_part_of_word = text.Substring(start, num_of_char_written);

            if (maxWidth == int.MaxValue)
                width = font.GetTextWidth(first_part_of_word);

            width = PdfUtilities.RoundTo3(width);

            return new ElementParams(break_line, breakLength, width, num_of_char_written, first_part_of_word);
        }

        /// <summary>
        /// Inserts a line of text at the specified position aligned in the available width.
        /// </summary>
        /// <param name="x">The left coordinate of the line</param>
        /// <param name="y">The top coordinate of the line</param>
        /// <param name="maxWidth">The available width</param>
        /// <param name="line">The line to insert</param>
        /// <param name="font">The font</param>
        /// <param name="context">The content</param>
        internal void DrawLine(float x, float y, float maxWidth, WordText line, TextFont font, RenderContext context)
        {
            TextAlignment alignment;
            float width;
            float savedWordSpacing;
            float wordSpacing;
            bool rightToLeft;

            if (font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }

            alignment = ResolveDimension(context);
            width = line.GetScale();

            // The context's word spacing is saved so justification can change it for this line
            // only.
            savedWordSpacing = context != null ? context.GetWordSpacing() : 0f;

            // The width is measured again with the context, and the line keeps that value for the
            // alignment below and for later readers.
            width = this.MeasureTextWidth(line.GetText(), width, font, context);
            line.SetScale(width);

            rightToLeft = context != null && context.IsRightToLeft();

            // A line that already fills maxWidth is drawn at x unchanged.
            if (width < maxWidth)
            {
                switch (alignment)
                {
                    case TextAlignment.Center:
                        // With maxWidth 100 and width 60, centering adds 20 to x and right
                        // alignment adds 40.
                        x += (maxWidth - width) / 2;
                        break;
                    case TextAlignment.Right:
                        x += maxWidth - width;
                        break;
                    case TextAlignment.Justify:
                        // When GetVisible() is true the line is not stretched; only right-to-left
                        // text is moved to the right edge.
                        if (line.GetVisible())
                        {
                            if (rightToLeft)
                                x += maxWidth - width;
                        }
                        else
                        {
                            wordSpacing = this.GetWordSpacing(line, maxWidth);

                            // A fresh context is created only to carry the extra spacing when the
                            // caller passed none.
                            if (context == null)
                                context = this.CreatePageOptions();

                            context.SetWordSpacing(context.GetWordSpacing() + wordSpacing);
                        }
                        break;
                }
            }

            this.LayoutTextBlock(x, y, line.GetText(), font, context, false);

            // Restoring the saved spacing keeps the extra spacing from building up over later
            // lines.
            if (context != null)
            {
                context.SetWordSpacing(savedWordSpacing);
            }
        }

        private float GetWordSpacing(WordText line, float maxWidth)
        {
            float ret;

            // The leftover width is shared between the gaps between words: 100 minus 70 over 4
            // words gives 10 per gap, while a single word or a full line gets 0.
            if (line.GetScale() < maxWidth && line.GetWordCount() > 1)
                ret = (maxWidth - line.GetScale()) / (line.GetWordCount() - 1);
            else
                ret = 0;

            return ret;
        }
    }
}
