/*
 * Reads a form field's value from its dictionary through a resolver and draws it as text inside
 * the field's rectangle on the page canvas. ResolveValue reads one dictionary entry and falls back
 * to a second one, and RenderBlock turns the result into text. RenderBlock takes the alignment
 * from CurrentPhase and the justification from bit 0x1000 of the flags. It parses the colour from
 * the appearance string with ParseColor, flips the Y axis, sizes the font and hands everything to
 * the page painter. ParseColor and ResolveTemplate both split an ASCII string into tokens with
 * PdfStreamReader: ParseColor keeps operands on a stack until an operator token consumes them, and
 * ResolveTemplate rebuilds the token sequence one token behind the reader.
 */
namespace LanriVia
{
    using DradaVexPdf;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text;

    internal partial class RepeatingCanvasRenderer2 : FormFieldImpl, IDrawable, IDisposable, IPdfElement, IPageRenderer
    {
        private void ResetState2(object A_0)
        {
        }

        private object GetDefaultValue()
        {
            return null;
        }

        private object ResolveValue()
        {
            // The resolver turns the stored entry into an object, and a null result makes
            // FormatValue try the other entry instead.
            object builtInVarObj = this.resolver.ResolveObject(this.dataStore[RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)]);
            if (builtInVarObj == null)
            {
                builtInVarObj = this.FormatValue();
            }
            return builtInVarObj;
        }

        private object FormatValue()
        {
            return this.resolver.ResolveObject(this.dataStore[RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)]);
        }

        private void StoreElement()
        {
            IPdfElement fieldValue = this.dataStore[RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)];
            if (fieldValue != null)
            {
                // The entry is read and written back under the same name, and Dispose2 runs only
                // when the entry exists.
                this.dataStore.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), fieldValue);
                this.Dispose2();
            }
        }

        private void RemoveValue()
        {
            // Dispose2 runs only when an entry was actually removed, so a missing entry changes
            // nothing.
            if (this.dataStore[RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)] != null)
            {
                this.dataStore.RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
                this.Dispose2();
            }
        }

        private void ValidateState()
        {
        }

        private ContentBuffer RenderBlock()
        {
            // With no non-empty value there is nothing to draw, and the method returns before
            // touching the canvas.
            if (!this.IsNonEmptyString())
            {
                return null;
            }
            string text = null;
            object fieldValue = this.GetOrCreateValue();
            // PdfString values give their text, plain strings are used as they are, and any other
            // object falls back to ToString.
            if (fieldValue is PdfString)
            {
                text = (fieldValue as PdfString).GetText();
            }
            else if (fieldValue is string)
            {
                text = fieldValue as string;
            }
            else
            {
                text = fieldValue.ToString();
            }
            PdfString appearance = this.RenderSettings;
            RectangleF bounds = this.GetBounds(this.dataStore);
            CanvasContent content = this.ResolvePageInfo.GetPainter();
            RenderContext context = content.CreateDefaultOptions();
            context.SetAnchorPoint(this.ReadWrapMode());
            // With bit 0x1000 set, the justification becomes Direction 0; otherwise it becomes 1.
            context.SetJustify((Direction)(((this.flags & 0x1000) > 0) ? 0 : 1));
            context.SetShadow(this.ParseColor(appearance.GetText()));
            SizeF pageSize = this.ResolvePageInfo.GetBoxSize();
            // The bounds are converted to a bottom-up Y axis: a page height of 792, Y of 100 and
            // PageBounds height of 20 give 692, then 672.
            float num = pageSize.Height - bounds.Y;
            bounds.Y = num - this.PageBounds.Height;
            FontHandle font;
            if (this.RootLayer == null)
            {
                font = this.ActiveLayer;
            }
            else
            {
                font = this.RootLayer;
            }
            // A line width of 0 is replaced by 70 percent of the PageBounds height, so a height of
            // 20 gives 14.
            if (font.GetLineWidth() == 0f)
            {
                font.SetLineWidth(this.PageBounds.Height * 0.7f);
            }
            bounds.Height = Math.Max(bounds.Height, font.GetWidth());
            RectangleF rectangleF = bounds;
            SizeF size = content.MeasureTextSize(text, font);
            // Without bit 0x1000, text wider than the box gets an effectively unlimited layout
            // width and a left anchor, so it stays on one line starting at the left edge.
            if (((this.flags & 0x1000) == 0) && (size.Width > rectangleF.Width))
            {
                rectangleF.Width = 2147483647f;
                context.SetAnchorPoint(Alignment2.Left);
            }
            // The widened rectangle is the layout area, while the unchanged bounds are passed as
            // the last argument.
            content.DrawTextCore(rectangleF, text, font, context, bounds);
            return null;
        }

        private PdfColor2 ParseColor(string A_0)
        {
            // Black is the result when the string is null or empty, or when no operator token is
            // found.
            PdfColor2 colorFromName = PdfColor2.FromColor(Color.Black);
            if (A_0 == null || A_0 == String.Empty)
            {
                return colorFromName;
            }
            PdfStreamReader textReader = new PdfStreamReader(new MemoryStream(Encoding.ASCII.GetBytes(A_0)));

            textReader.StreamPosition = 0L;

            Stack stack = new Stack();

            // Each token that is not an operator is pushed as a string, and each operator pops its
            // operands. Every later operator overwrites the colour, and popping an empty Stack
            // throws InvalidOperationException.
            string text = textReader.ReadToken();
            while (text != null && text != String.Empty)
            {
                if (text == RepeatingCanvasInPdfPageEventParams.DecodeString("", 15))
                {
                    string gray = (string)stack.Pop();
                    float comp8 = ParseNumber(gray);

                    colorFromName = new PdfColor2(comp8);
                }
                else if (text == RepeatingCanvasInPdfPageEventParams.DecodeString("", 15))
                {
                    // The operands come off the stack in reverse, so the last pushed is blue: 0.2,
                    // 0.4 and 0.6 give bytes 51, 102 and 153.
                    string c = (string)stack.Pop();
                    float comp5 = ParseNumber(c);
                    float comp6 = ParseNumber((string)stack.Pop());
                    float comp7 = ParseNumber((string)stack.Pop());
                    colorFromName = new PdfColor2(
                        (byte)(comp7 * 255f),
                        (byte)(comp6 * 255f),
                        (byte)(comp5 * 255f));
                }
                else if (text == RepeatingCanvasInPdfPageEventParams.DecodeString("", 15))
                {
                    // Four pops give the operands in reverse, and comp4 is the first one pushed.
                    float comp = ParseNumber((string)stack.Pop());
                    float comp2 = ParseNumber((string)stack.Pop());
                    float comp3 = ParseNumber((string)stack.Pop());
                    float comp4 = ParseNumber((string)stack.Pop());
                    colorFromName = new PdfColor2(comp4, comp3, comp2, comp);
                }
                else
                {
                    stack.Push(text);
                }

                text = textReader.ReadToken();
            }
            return colorFromName;
        }

        private float ParseNumber(string A_0)
        {
            // The invariant culture makes "0.5" parse the same way under any locale, and a
            // non-numeric token throws FormatException.
            return (float)double.Parse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private Alignment2 ReadWrapMode()
        {
            Alignment2 show;
            // Completed maps to Right and Loaded to Center, and every other phase maps to Left.
            switch (CurrentPhase)
            {
                case LoadPhase.Completed:
                    show = Alignment2.Right;
                    break;
                case LoadPhase.Loaded:
                    show = Alignment2.Center;
                    break;
                default:
                    show = Alignment2.Left;
                    break;
            }
            return show;
        }

        private string ResolveTemplate(string A_0)
        {
            StringBuilder stringBuilder = new StringBuilder();
            PdfStreamReader textReader = new PdfStreamReader(new MemoryStream(Encoding.ASCII.GetBytes(A_0)));
            textReader.StreamPosition = 0L;
            string text = textReader.ReadToken();
            string text2;
            // The loop writes the previous token (text) while text2 looks one token ahead. It ends
            // at a null or empty token, so the final token is written after the loop.
            for (text2 = textReader.ReadToken(); text2 != null && text2 != String.Empty; text = text2, text2 = textReader.ReadToken())
            {
                // A current token that parses to zero and is followed by the entry-19 token is
                // replaced by that token. A non-numeric current token makes double.Parse throw
                // here.
                if (text2 == RepeatingCanvasInPdfPageEventParams.DecodeString("", 19) && double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) == 0.0)
                {
                    text = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
                }
                stringBuilder.Append(text);
                // Tokens beginning with a delimiter character get no separator after them.
                if (!textReader.IsDelimiterChar(text[0]))
                {
                    stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
                }
            }
            // The last token read is appended after a separator. With a one-token input the loop
            // never runs, and the result is just separator plus token.
            stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            stringBuilder.Append(text);
            return stringBuilder.ToString();
        }
    }
}
