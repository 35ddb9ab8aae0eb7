using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// Text drawing context
    /// </summary>
    internal partial class TextLayoutEngine : LayoutBase, IImageLayout {
        private void RenderParagraph(float x, float y, string value, ushort[] glyphIds, bool useGlyphIds, IFont font, DrawContext context, bool transformed)
        {
            if (!useGlyphIds && value == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 3));
            if (useGlyphIds && glyphIds == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 3));
            if (font == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 3));
            if (useGlyphIds && glyphIds.Length == 0)
                return;
            string[] strArray = null;
            string text = null;
            if (!useGlyphIds)
            {
                text = value;
                strArray = TextTokenizer.ᜀ(value, font, context, true);
            }
            else
            {
                IPdfFontElement fontElement = (font as FontReference).ᜇ() as IPdfFontElement;
                if (fontElement == null)
                    throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 3));
                string str = TextTokenizer.ᜀ(fontElement, glyphIds);
                strArray = new string[1] { str };
            }
            string[] wordsText = null;
            float spaceWidth = 3f;
            if (!useGlyphIds && strArray.Length > 1)
            {
                spaceWidth = font.ឨ(' ');
                spaceWidth = PdfNumberFormatter.ᜀ(spaceWidth);
            }
            bool splitWords = context != null && context.ᥥ();
            PointF pointF = transformed ? this.ᜋ(x, y) : new PointF(x, y);
            if (context != null)
                this.ann();
            if (!useGlyphIds && strArray.Length > 1)
            {
                wordsText = value.Split((char[])null);
                if (splitWords)
                    wordsText = TextTokenizer.ᜀ(wordsText);
            }
            try
            {
                this.WriteBreak();
                this.ᜅ(font);
                FontReference fontReference = font as FontReference;
                bool isEmbedded = fontReference.ᜆ() is IPdfFontElement;
                if (isEmbedded && fontReference.ᜆ().ឡ())
                {
                    PdfPathBuilder path = new PdfPathBuilder();
                    path.ᜇ(pointF.X, pointF.Y);
                    path.ᜉ(0f, 12f);
                    this.WriteValue(path);
                }
                else
                {
                    this.ᜅ(pointF.X, pointF.Y, context);
                }
                if (context != null && isEmbedded && fontReference.ᜆ().ឣ())
                {
                    context.ᦆ(PdfSymbol.ᜂ);
                    this.ᜅ(context, context.ᦙ());
                    this.AppendWidth(0.55f);
                }
                bool isGraphicsState = fontReference.ᜆ() is IPdfGraphicsState;
                float scale = this.ᜅ(context);
                int length = strArray.Length;
                for (int index = 0; index < length; index++)
                {
                    if (index != 0)
                    {
                        SizeF sizeF = this.ᜅ(wordsText[index - 1], (ushort[])null, false, font, context);
                        float charSpacing = context != null ? context.ᦍ() : 0f;
                        float wordSpacing = context != null ? context.ᦏ() : 0f;
                        float gap = spaceWidth + charSpacing + wordSpacing;
                        if (scale != PdfConstants.ᜧ())
                            gap *= scale;
                        this.WriteCoordinates(sizeF.Width + gap, 0f);
                    }
                    this.ᜅ(strArray[index], context, isEmbedded, isGraphicsState);
                    this.anp();
                }
                this.ᜅ();
            }
            finally
            {
                if (context != null)
                    this.ano();
                this.anp();
                if (!transformed)
                {
                    pointF = this.ᜅ(x, y);
                    x = pointF.X;
                    y = pointF.Y;
                }
                if (context == null)
                    context = this.ᢥ();
                float savedValue = context.ᦓ();
                context.ᦔ(font.ឫ() / 20f);
                this.DrawOverline(x, y, text, glyphIds, useGlyphIds, font, context);
                this.DrawTextBlock(x, y, text, glyphIds, useGlyphIds, font, context);
                context.ᦔ(savedValue);
                this.anp();
            }
        }

        private void DrawUnderline(float x, float y, string text, IFont font, DrawContext context)
        {
            if (text == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 5));
            if (font == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 5));
            float num = y + context.ᦓ() * 2f;
            if (!font.ឝ())
                return;
            SizeF sizeF = this.ᢣ(text, font, context);
            this.ᡐ(x, num, x + sizeF.Width, num, context);
        }

        private void DrawOverline(float x, float y, string text, ushort[] glyphIds, bool useGlyphIds, IFont font, DrawContext context)
        {
            if (!useGlyphIds && text == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 4));
            if (useGlyphIds && glyphIds == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 4));
            if (font == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 4));
            float num = y + context.ᦓ() * 2f;
            if (!font.ឝ())
                return;
            SizeF sizeF = this.ᜅ(text, glyphIds, useGlyphIds, font, context);
            this.ᡐ(x, num, x + sizeF.Width, num, context);
        }

        private void DrawBottomAlignedLine(float x, float y, string text, IFont font, DrawContext context)
        {
            if (text == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 17));
            if (font == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 17));
            if (!font.ស())
                return;
            SizeF sizeF = this.ᢣ(text, font, context);
            FontReference fontReference = font as FontReference;
            y -= this.ᜅ(font, context) + fontReference.apr();
            y += sizeF.Height / 2f;
            this.ᡐ(x, y, x + sizeF.Width, y, context);
        }

        private void DrawTextBlock(float x, float y, string text, ushort[] glyphIds, bool useGlyphIds, IFont font, DrawContext context)
        {
            if (!useGlyphIds && text == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 3));
            if (useGlyphIds && glyphIds == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 3));
            if (font == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 3));
            if (!font.ស())
                return;
            SizeF sizeF = this.ᜅ(text, glyphIds, useGlyphIds, font, context);
            FontReference fontReference = font as FontReference;
            y -= this.ᜅ(font, context) + fontReference.apr();
            y += sizeF.Height / 2f;
            this.ᡐ(x, y, x + sizeF.Width, y, context);
        }

        private void DrawCubicCurve(PointF first, PointF second, PointF third)
        {
            this.WriteMatrix(first.X, first.Y, second.X, second.Y, third.X, third.Y);
        }

        private void CollectCurvePoints(PointF point, ArrayList points)
        {
            if (points == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("day8tfj2eg", 5));
            points.Add((object) point);
            if (points.Count < 3)
                return;
            PointF x = (PointF) points[0];
            PointF y = (PointF) points[1];
            PointF z = (PointF) points[2];
            this.DrawCubicCurve(x, y, z);
            points.Clear();
        }
    }
}
