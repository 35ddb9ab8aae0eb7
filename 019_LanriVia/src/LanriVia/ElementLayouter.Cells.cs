#pragma warning disable
namespace LanriVia
{
    using System;
    using System.Text;
    using System.Drawing;
    using DradaVexPdf;

    /// <summary>
    /// The internal implementation of the painting tool used to create complex texts
    /// </summary>
    internal partial class ElementLayouter : CanvasContent, IRenderable
    {
        /// <summary>
        /// Gets the style of the context, or an empty one when the context has none
        /// </summary>
        /// <param name="context">The render context</param>
        /// <returns>Return value is the resolved style</returns>
        protected Thickness ResolveStyle(RenderContext context)
        {
            Thickness style = Thickness.Zero;

            if (context != null)
            {
                if (context.GetEndShade() != Thickness.Zero)
                    style = context.GetEndShade();
            }

            return style;
        }

        /// <summary>
        /// Gets the line height value to be used
        /// </summary>
        /// <param name="font">The font of the text</param>
        /// <param name="context">The render context</param>
        /// <returns>Return value is the line height value to be used</returns>
        protected float MeasureWidth(FontHandle font, RenderContext context)
        {
            float size = 0f;

            if (font == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

            size = FromPageUnit(font.GetWidth());

            if (context != null && context.GetScale() != CanvasSettings.GetNoIndex())
                size = context.GetScale();

            return ToPageUnit(size);
        }

        /// <summary>
        /// Compute the paragraph lines inside the borders of the context
        /// </summary>
        /// <param name="w">The maximum width of a paragraph</param>
        /// <param name="txt">The paragraph text</param>
        /// <param name="font">The font of the text</param>
        /// <param name="context">The render context</param>
        /// <param name="paragraphW">The computed paragraph width</param>
        /// <returns>Return value is the number of text lines</returns>
        private int LayoutRun(float w,
            string txt,
            FontHandle font,
            RenderContext context,
            out float paragraphW)
        {
            if (txt == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            if (font == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            paragraphW = 0f;
            Thickness style = ResolveStyle(context);
            Thickness parentStyle = FindParent(context);
            float offsetX = 0f;
            float offsetY = 0f;

            if (context != null)
            {
                if (context.GetIsAnimated())
                {
                    offsetX += style.Left + parentStyle.Left;
                    offsetY += style.Bottom + parentStyle.Bottom;
                    w -= style.Left + style.Top + parentStyle.Left + parentStyle.Top;
                }
                else
                {
                    offsetX += style.Left + parentStyle.Left / 2f;
                    offsetY += style.Bottom + parentStyle.Bottom / 2f;
                    w -= style.Left + style.Top + parentStyle.Top / 2f + parentStyle.Left / 2f;
                }
            }

            offsetX = ToPageUnit(offsetX);
            offsetY = ToPageUnit(offsetY);
            w = ToPageUnit(w);

            return WrapTextLines(offsetX, offsetY, w, txt, font, context, out paragraphW);
        }

        /// <summary>
        /// Wraps the text in lines that fit the available width
        /// </summary>
        /// <param name="x">The horizontal offset of the text</param>
        /// <param name="y">The vertical offset of the text</param>
        /// <param name="w">The available width</param>
        /// <param name="txt">The text to wrap</param>
        /// <param name="font">The font of the text</param>
        /// <param name="context">The render context</param>
        /// <param name="maxLineW">The width of the widest line</param>
        /// <returns>Return value is the number of text lines</returns>
        private int WrapTextLines(float x,
            float y,
            float w,
            string txt,
            FontHandle font,
            RenderContext context,
            out float maxLineW)
        {
            if (txt == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            if (font == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));

            maxLineW = 0f;
            CanvasProxy canvas = font as CanvasProxy;
            float lineGap = canvas.GetLineGap();
            w -= 2f * lineGap;
            w = PdfHelper.RoundTo3(w);

            if (w <= 0f)
                return 0; // the text doesn't fit in the available width

            float lineHeight = MeasureWidth(font, context);

            PointF start;
            if (context == null || context.GetIsVertical())
                start = ToAbsolutePoint(x + lineGap, y + canvas.GetAscent());
            else
                start = ToAbsolutePoint(x + lineGap, y + canvas.GetDescent());

            int bt = 0; // text position to continue the measuring
            float spaceW = (float)font.MeasureChar(' ');
            char espace = ' ';
            spaceW = MeasureTextLine(espace.ToString(), spaceW, font, context);
            float lineW = 0f; // current line width
            int lines = 0; // number of text lines
            y = start.Y;

            while (bt < txt.Length)
            {
                ElementData run = NextTextLine(bt, txt, font, w, context);
                string runText = txt.Substring(bt, run.Depth());

                if (run.IsEnabled())
                {
                    // explicit line break
                    lines++;
                    y = ToPageY(y, lineHeight);
                    bt += runText.Length + run.Order();
                    lineW = 0f;
                    continue;
                }

                bool overflow = PdfHelper.RoundTo3(lineW + run.Opacity()) > w;
                if (overflow)
                {
                    // the run goes on a new line
                    lines++;
                    lineW = 0f;
                    y = ToPageY(y, lineHeight);
                }

                bt += runText.Length + run.Order();

                if (overflow)
                {
                    // leading spaces of a wrapped line are not counted
                    int length = runText.Length;
                    runText = runText.TrimStart(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8).ToCharArray());
                    int spaces = length - runText.Length;
                    run.SetOpacity(run.Opacity() - spaces * spaceW);
                }

                lineW += run.Opacity();
                lineW = PdfHelper.RoundTo3(lineW);
                maxLineW = Math.Max(maxLineW, lineW);

                if (bt >= txt.Length)
                {
                    lines++;
                    break; // all text was processed
                }
            }

            maxLineW = maxLineW + 2f * lineGap;
            return lines;
        }

        /// <summary>
        /// Writes the settings of the context
        /// </summary>
        /// <param name="context">The render context</param>
        /// <param name="p">The area of the cell</param>
        private void RenderCell(RenderContext context, RectangleF p)
        {
            if (context != null)
            {
                WriteFloat(context.GetZoom());

                WriteDirection(context.GetDirection());
                WritePageNumber(context.GetDivider());
                WriteAlignment(context.GetPlacement());
            }
        }

        private void AppendToPrimary(string txt)
        {
            if (txt != null)
            {
                OutputBuffer.Append(txt);
            }
            else
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
        }

        private void AppendTo(string txt, StringBuilder sb)
        {
            if (txt == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }
            if (sb == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }

            sb.Append(txt);
        }

        private void AppendToSecondary(string txt)
        {
            if (txt == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            else
            {
                ContentBuffer.Append(txt);
            }
        }

        internal void Reset()
        {
            OutputBuffer.Length = 0;
            ContentBuffer.Length = 0;
            Style = (IPdfElement)null;
        }

        /// <summary>Saves the graphics state of the page (a painter's state save).</summary>
        internal void Invalidate()
        {
            WriteWarning();
            CommitRepeatingPage();
        }

        /// <summary>Restores the graphics state of the page (a painter's state restore); UpdateLayout writes it.</summary>
        internal void ResetLayout()
        {
            WriteError();
        }

        internal void UpdateLayout()
        {
            CommitRepeatingPage();
        }

        /// <summary>Starts drawing a painter's content under its transform.</summary>
        internal void BeginDraw(TransformMatrix matrix)
        {
            WriteWarning();
            SetTransform(matrix);
            CommitRepeatingPage();
        }

        internal void EndDraw()
        {
            WriteError();
            CommitRepeatingPage();
        }
    }
}
