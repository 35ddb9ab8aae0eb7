/*
 * Writes text with decorations for ElementLayouter. The main DrawText overload takes either a
 * plain string, which is wrapped into lines, or a glyph array, which is decoded into a single
 * line. It writes the text object between BeginText and EndText. In a finally block it then draws
 * the underline and a repeating block, with the context zoom temporarily set from the font line
 * width. DrawUnderline and DrawStrikeout measure the text and draw a horizontal line through
 * DrawLineCoordsWithWriter. They return early when the font flag for that decoration is not set.
 */
using System;
using System.Drawing;

namespace LanriVia
{
    internal partial class ElementLayouter : CanvasContent, IRenderable
    {
        /// <summary>
        /// useGlyphs selects which input is required: glyphs when true, text when false. An empty
        /// glyph array draws nothing, not even decorations.
        /// </summary>
        private void DrawText(float x, float y, string text, ushort[] glyphs, bool useGlyphs, FontHandle font, RenderContext context, bool absolute)
        {
            string[] lines = null;
            string plainText = null;
            string[] words = null;
            float wordSpacing = 0f;
            bool reverseWords;
            PointF origin;

            if (!useGlyphs && text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ŽŴŐŶŴųŰŬ-ŻűųŹŰŮŪŵŭű-ŧŭŮŮŭŻ-Ŭžűœũţ", 15));
            }

            if (useGlyphs && glyphs == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ŽŴŐŶŴųŰŬ-ŻűųŹŰŮŪŵŭű-ŧŭŮŮŭŻ-Ŭžűœũţ", 15));
            }

            if (font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ŽŴŐŶŴųŰŬ-ŻűųŹŰŮŪŵŭű-ŧŭŮŮŭŻ-Ŭžűœũţ", 15));
            }

            if (useGlyphs && glyphs.Length == 0)
            {
                return;
            }

            if (useGlyphs)
            {
                // Glyph input needs the proxy's page metrics to be a TextElement so the glyphs can
                // be decoded. Any other type throws.
                TextElement textFont = (font as CanvasProxy).GetPageMetrics() as TextElement;
                if (textFont == null)
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ŽŴŐŶŴųŰŬ-ŻűųŹŰŮŪŵŭű-ŧŭŮŮŭŻ-Ŭžűœũţ", 15));
                }

                lines = new string[1];
                lines[0] = TextShaper.DecodeGlyphs(textFont, glyphs);
            }
            else
            {
                plainText = text;
                lines = TextShaper.WrapTextLines(text, font, context, true);
            }

            words = null;
            // The default spacing of 3 is replaced by the rounded space width only for multi-line
            // plain text. That is also the only case in which the loop reads wordSpacing, since
            // the glyph path always yields one line.
            wordSpacing = 3f;

            if (!useGlyphs && lines.Length > 1)
            {
                wordSpacing = font.MeasureChar(' ');
                wordSpacing = PdfHelper.RoundTo3(wordSpacing);
            }

            // An editable context reverses the word order before the words are used to measure
            // advances.
            reverseWords = context != null ? context.GetIsEditable() : false;

            if (absolute)
            {
                origin = this.ToAbsolutePoint(x, y);
            }
            else
            {
                origin = new PointF(x, y);
            }

            if (context != null)
            {
                WriteWarning();
            }

            if (!useGlyphs && lines.Length > 1)
            {
                // A null separator array splits on whitespace. The loop indexes words by line
                // position, measuring words[i - 1] before line i.
                words = text.Split((char[])null);
                if (reverseWords)
                {
                    words = TextShaper.ReverseWordOrder(words);
                }
            }

            try
            {
                this.BeginText();
                this.SetFont(font);

                CanvasProxy proxy = font as CanvasProxy;
                bool isTextFont = proxy.GetSyncedCanvas() is TextElement;

                // A visible TextElement font gets a matrix translated to the origin with a skew of
                // 12. Any other font writes the origin as a plain point.
                if (isTextFont && proxy.GetPageMetrics().IsVisible())
                {
                    TransformMatrix matrix = new TransformMatrix();
                    matrix.Translate(origin.X, origin.Y);
                    matrix.Skew(0f, 12f);
                    this.FormatValue(matrix);
                }
                else
                {
                    this.FormatPoint(origin.X, origin.Y);
                }

                // The divider is set to FillStroke and the glow rendered only when there is a
                // context and a TextElement font whose metrics report active.
                if (context != null && isTextFont && proxy.GetPageMetrics().IsActive())
                {
                    context.SetDivider(StrokeDefaults.FillStroke);
                    this.RenderElement(context, context.GetGlow());
                    this.WriteFloat(0.55f);
                }

                bool isCjkFont = proxy.GetSyncedCanvas() is CjkFont;
                float lineHeight = this.MeasureElementHeight(context);
                int lineCount = lines.Length;

                for (int i = 0; i < lineCount; i++)
                {
                    if (i != 0)
                    {
                        // Each later line moves right by the previous word's width plus the
                        // spacing, inset and offset. That sum is scaled by lineHeight unless
                        // lineHeight is the unset marker. Example: word 40, spacing 3, inset 2,
                        // offset 0 and lineHeight 1.5 give a move of 40 + 7.5 = 47.5.
                        SizeF previousSize = this.MeasureTextLine(words[i - 1], null, false, font, context);
                        float inset = context != null ? context.GetInset() : 0f;
                        float offset = context != null ? context.GetOffset() : 0f;
                        float advance = wordSpacing + inset + offset;

                        if (lineHeight != CanvasSettings.GetNoIndex())
                        {
                            advance *= lineHeight;
                        }

                        this.FormatPoint(previousSize.Width + advance, 0f);
                    }

                    // Committing after each line makes every line its own layout result.
                    this.WriteText(lines[i], context, isTextFont || isCjkFont, isTextFont || isCjkFont);
                    CommitRepeatingPage();
                }

                this.EndText();
            }
            finally
            {
                // The finally block still runs WriteError, the commits and the decorations if the
                // text writing throws.
                if (context != null)
                {
                    WriteError();
                }

                CommitRepeatingPage();

                if (!absolute)
                {
                    // For relative input, the decorations use ToOffsetPoint of the original x and
                    // y. Absolute input keeps the raw x and y.
                    origin = this.ToOffsetPoint(x, y);
                    x = origin.X;
                    y = origin.Y;
                }

                // A default context is created when none was passed, because the decoration calls
                // read the zoom from the context.
                context = context != null ? context : CreateDefaultOptions();

                float zoom = context.GetZoom();
                // The zoom is the font line width divided by 20 during the decorations and is set
                // back afterwards. Example: a line width of 10 gives 0.5.
                context.SetZoom(font.GetLineWidth() / 20f);

                this.DrawUnderline(x, y, plainText, glyphs, useGlyphs, font, context);

                this.RenderRepeatingBlock(x, y, plainText, glyphs, useGlyphs, font, context);

                context.SetZoom(zoom);

                CommitRepeatingPage();
            }
        }

        private void DrawUnderline(float x, float y, string text, FontHandle font, RenderContext context)
        {
            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ŽŴŐŶŴųŰŬ-ŻűųŹŰŮŪŵŭű-ŧŭŮŮŭŻ-Ŭžűœũţ", 4));
            }

            if (font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ŽŴŐŶŴųŰŬ-ŻűųŹŰŮŪŵŭű-ŧŭŮŮŭŻ-Ŭžűœũţ", 4));
            }

            // The line sits two zoom units below y. With zoom 0.5 that is y + 1.
            float lineY = y + context.GetZoom() * 2f;

            // Nothing is drawn unless the font's IsClipped flag is set.
            if (!font.IsClipped())
            {
                return;
            }

            SizeF size = MeasureTextBlock(text, font, context);
            this.DrawLineCoordsWithWriter(x, lineY, x + size.Width, lineY, context);
        }

        private void DrawUnderline(float x, float y, string text, ushort[] glyphs, bool useGlyphs, FontHandle font, RenderContext context)
        {
            if (!useGlyphs && text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ŽŴŐŶŴųŰŬ-ŻűųŹŰŮŪŵŭű-ŧŭŮŮŭŻ-Ŭžűœũţ", 19));
            }

            if (useGlyphs && glyphs == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ŽŴŐŶŴųŰŬ-ŻűųŹŰŮŪŵŭű-ŧŭŮŮŭŻ-Ŭžűœũţ", 19));
            }

            if (font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ŽŴŐŶŴųŰŬ-ŻűųŹŰŮŪŵŭű-ŧŭŮŮŭŻ-Ŭžűœũţ", 19));
            }

            float lineY = y + context.GetZoom() * 2f;

            if (!font.IsClipped())
            {
                return;
            }

            // The width comes from the text-or-glyph measuring path, so glyph input is measured
            // the same way it is drawn.
            SizeF size = this.MeasureTextLine(text, glyphs, useGlyphs, font, context);
            this.DrawLineCoordsWithWriter(x, lineY, x + size.Width, lineY, context);
        }

        private void DrawStrikeout(float x, float y, string text, FontHandle font, RenderContext context)
        {
            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ŽŴŐŶŴųŰŬ-ŻűųŹŰŮŪŵŭű-ŧŭŮŮŭŻ-Ŭžűœũţ", 16));
            }

            if (font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ŽŴŐŶŴųŰŬ-ŻűųŹŰŮŪŵŭű-ŧŭŮŮŭŻ-Ŭžűœũţ", 16));
            }

            if (!font.IsStroked())
            {
                return;
            }

            SizeF size = MeasureTextBlock(text, font, context);

            CanvasProxy proxy = font as CanvasProxy;
            // y moves by MeasureWidth plus the descent, then back by half the text block height.
            // Example: 12 and 3 with a height of 14 give y - 15 + 7 = y - 8.
            y -= this.MeasureWidth(font, context) + proxy.GetDescent();
            y += size.Height / 2f;

            this.DrawLineCoordsWithWriter(x, y, x + size.Width, y, context);
        }
    }
}
