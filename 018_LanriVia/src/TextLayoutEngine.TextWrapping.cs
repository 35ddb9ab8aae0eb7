using System;
using System.Text;
using System.Drawing;

namespace LanriVia
{
    internal partial class TextLayoutEngine : LayoutBase, IImageLayout
    {
        private int WrapText(float width, string text, IFont font, DrawContext context, out float maxLineWidth)
        {
            if (text == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 0));
            if (font == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 0));

            maxLineWidth = 0f;
            TextMargin padding = GetPadding(context);
            TextMargin borders = GetBorderWidths(context);
            float left = 0f;
            float top = 0f;

            if (context != null)
            {
                if (!context.HasSeparateBorders())
                {
                    left += padding.GetLeft() + borders.GetLeft() / 2f;
                    top += padding.GetTop() + borders.GetTop() / 2f;
                    width -= padding.GetLeft() + padding.GetRight() + borders.GetRight() / 2f + borders.GetLeft() / 2f;
                }
                else
                {
                    left += padding.GetLeft() + borders.GetLeft();
                    top += padding.GetTop() + borders.GetTop();
                    width -= padding.GetLeft() + padding.GetRight() + borders.GetLeft() + borders.GetRight();
                }
            }

            left = NormalizeValue(left);
            top = NormalizeValue(top);
            width = NormalizeValue(width);
            return LayoutLine(left, top, width, text, font, context, out maxLineWidth);
        }

        private int LayoutLine(float x, float y, float maxWidth, string text, IFont font, DrawContext context, out float maxLineWidth)
        {
            if (text == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 17));
            if (font == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 17));

            maxLineWidth = 0f;
            FontReference fontReference = font as FontReference;
            float inset = fontReference.GetInset();
            maxWidth -= 2f * inset;
            maxWidth = PdfNumberFormatter.Round(maxWidth);
            if (maxWidth <= 0f)
                return 0;

            float lineHeight = GetLineHeight(font, context);
            bool useBaseline = context == null || context.UsesBaseline();
            PointF origin = useBaseline
                ? ToPagePoint(x + inset, y + fontReference.GetBaselineOffset())
                : ToPagePoint(x + inset, y + fontReference.GetTopOffset());

            int position = 0;
            float spaceWidth = (float)font.GetCharWidth(' ');
            spaceWidth = AdjustTextWidth(' '.ToString(), spaceWidth, font, context);
            float lineWidth = 0f;
            int lineCount = 0;
            y = origin.Y;

            while (position < text.Length)
            {
                LineResult token = ScanLine(position, text, font, maxWidth, context);
                string tokenText = text.Substring(position, token.GetLength());

                if (token.IsLineBreak())
                {
                    lineCount++;
                    y = NextLineY(y, lineHeight);
                    position += tokenText.Length + token.GetBreakLength();
                    lineWidth = 0f;
                    continue;
                }

                bool overflow = PdfNumberFormatter.Round(lineWidth + token.GetWidth()) > maxWidth;
                if (overflow)
                {
                    lineCount++;
                    lineWidth = 0f;
                    y = NextLineY(y, lineHeight);
                }

                position += tokenText.Length + token.GetBreakLength();

                if (overflow)
                {
                    int originalLength = tokenText.Length;
                    tokenText = tokenText.TrimStart(DradaVexPdf.PdfDocumentControl.DecryptString("", 17).ToCharArray());
                    int trimmedCount = originalLength - tokenText.Length;
                    token.SetWidth(token.GetWidth() - trimmedCount * spaceWidth);
                }

                lineWidth += token.GetWidth();
                lineWidth = PdfNumberFormatter.Round(lineWidth);
                maxLineWidth = Math.Max(maxLineWidth, lineWidth);

                if (position >= text.Length)
                    lineCount++;
            }

            maxLineWidth = maxLineWidth + 2f * inset;
            return lineCount;
        }

        private void DrawBorders(DrawContext context, RectangleF bounds)
        {
            if (context == null)
                return;

            AppendWidth(context.GetLineWidth());
            AppendEnumValue(context.GetLineCap());
            AppendFlagValue(context.GetLineJoin());
            AppendObjectValue(context.GetDashPattern());
        }

        private void AppendText(string text)
        {
            if (text == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 18));
            GetContentBuffer().Append(text);
        }

        private void AppendTo(string text, StringBuilder builder)
        {
            if (text == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 14));
            if (builder == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 14));
            builder.Append(text);
        }

        private void AppendToTail(string text)
        {
            if (text == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 2));
            GetTailBuffer().Append(text);
        }

        private void ResetBuffers()
        {
            GetContentBuffer().Length = 0;
            GetTailBuffer().Length = 0;
            SetCurrentObject((PdfObject)null);
        }

        private LineResult ScanLine(int start, string text, IFont font, float maxWidth, DrawContext context)
        {
            if (text == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 19));
            if (font == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 19));

            int breakLength = 0;
            bool isLineBreak = false;
            float width = 0f;
            int length = text.Length - start;
            bool wordStarted = false;
            bool unlimited = maxWidth == (float)int.MaxValue;

            for (int index = start; index < text.Length; index++)
            {
                int offset = index - start;
                char current = text[index];

                if (PdfNumberFormatter.IsLineBreak(current))
                {
                    length = offset;
                    isLineBreak = index == start;
                    if (isLineBreak)
                    {
                        bool crLf = current == '\r' && index < text.Length - 1 && text[index + 1] == '\n';
                        breakLength = crLf ? 2 : 1;
                    }
                    break;
                }

                bool isSeparator = PdfNumberFormatter.IsWordSeparator(current);
                if (isSeparator && wordStarted)
                {
                    length = offset;
                    break;
                }
                if (!isSeparator)
                    wordStarted = true;

                int candidateLength = offset + 1;
                if (!unlimited)
                {
                    float candidateWidth = font.MeasureString(text.Substring(start, candidateLength));
                    float comparedWidth = isSeparator ? candidateWidth : candidateWidth - 0.0001f;
                    if (comparedWidth > maxWidth)
                    {
                        length = offset == 0 ? 1 : offset;
                        break;
                    }
                    width = candidateWidth;
                }
                length = candidateLength;
            }

            string token = text.Substring(start, length);
            if (unlimited)
                width = font.MeasureString(token);
            width = PdfNumberFormatter.Round(width);
            return new LineResult(isLineBreak, breakLength, width, length, token);
        }

        internal void PlaceItem(float x, float y, float width, TextBlock block, IFont font, DrawContext context)
        {
            if (font == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 4));

            PdfTextAlignment alignment = GetAlignment(context);
            float textWidth = block.GetWidth();
            float savedWordSpacing = context != null ? context.GetWordSpacing() : 0f;
            textWidth = AdjustTextWidth(block.GetText(), textWidth, font, context);
            block.SetWidth(textWidth);
            bool rightToLeft = context != null && context.IsRightToLeft();

            if (textWidth < width)
            {
                switch (alignment)
                {
                    case PdfTextAlignment.Center:
                        x += (width - textWidth) / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        x += width - textWidth;
                        break;
                    case PdfTextAlignment.Justify:
                        if (block.IsLastLine())
                        {
                            if (rightToLeft)
                                x += width - textWidth;
                        }
                        else
                        {
                            float gap = MeasureJustifiedGap(block, width);
                            if (context == null)
                                context = GetDefaultContext();
                            context.SetWordSpacing(context.GetWordSpacing() + gap);
                        }
                        break;
                }
            }

            RenderText(x, y, block.GetText(), font, context, false);

            if (context != null)
                context.SetWordSpacing(savedWordSpacing);
        }

        private float MeasureJustifiedGap(TextBlock block, float width)
        {
            float gap = 0f;
            if (block.GetWidth() < width && block.GetWordCount() > 1)
            {
                float freeSpace = width - block.GetWidth();
                gap = freeSpace / (block.GetWordCount() - 1);
            }
            return gap;
        }
    }
}
