/*
 * Draws a string centred inside a read-only form element's rectangle. The constructor sets the
 * ReadOnly flag, clears the Pushbutton and RadiosInUnison flags, and stores the text, the prepared
 * font and the host. Drawing copies the text into the element's name and content, draws either the
 * element itself or only its content depending on the border style, then draws the centred caption
 * last so it lies over them.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace LanriVia
{
    // This class prints some text in the pdf page.
    internal class CaptionElement : CanvasElement, ButtonImpl, NativeFormField
    {
        private TextFont font;
        private string text;

        /// <summary>
        /// Never returns null, because a null field is replaced with an empty string on first read.
        /// </summary>
        public string GetText() // Text
        {
            if (this.text == null)
            {
                this.text = string.Empty;
            }
            return this.text;
        }

        /// <summary>
        /// Null is stored as an empty string, which keeps GetText non-null.
        /// </summary>
        public void SetText(string value)
        {
            if (value == null)
            {
                this.text = string.Empty;
                return;
            }
            if (this.text != value)
            {
                this.text = value;
            }
        }

        public TextFont GetFont() // FontSpecification
        {
            return font;
        }

        /// <summary>
        /// PdfUtilities.Prepare runs only when a different instance is passed; the same reference
        /// keeps the font already stored.
        /// </summary>
        public void SetFont(TextFont value) // FontSpecification
        {
            if (!ReferenceEquals(this.font, value))
            {
                this.font = PdfUtilities.Prepare(value);
            }
        }

        public CaptionElement(AnnotationParent source, RectangleF bounds, string text, TextFont font, PageBuilder host)
            : base(source, bounds)
        {
            this.SetFlags(this.GetFlags() | ElementFlags.ReadOnly);
            this.SetFlags(this.GetFlags() & ~(ElementFlags.Pushbutton | ElementFlags.RadiosInUnison));
            this.SetText(text);
            this.SetFont(font);
            this.Host = host;
        }

        protected internal override string GetHeaderText()
        {
            return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9);
        }

        protected override void DrawWith(PdfContext context)
        {
            this.SetName(GetText());
            this.SetContent(GetText());

            // Border style zero draws the whole element with the flag true; any other style draws
            // only its content.
            if (this.GetCurrentState().GetBorderStyle() == 0)
            {
                this.DrawElement(GetCanvas().GetRenderContext(), true);
            }
            else
            {
                this.DrawContent(GetCanvas().GetRenderContext());
            }

            this.DrawCaptionText(GetCanvas().GetRenderContext());
        }

        protected override void AddBoundsToCursor(RepeatingCanvas6 cursor)
        {
            cursor.Add(GetBounds());
        }

        /// <summary>
        /// Worked example: inset width 100 and text width 40 give x = 30 from the inset left edge.
        /// </summary>
        private void DrawCaptionText(BezierDrawer renderer)
        {
            RectangleF bounds = GetBounds();
            this.InsetBounds(ref bounds, 1);
            SizeF textSize = renderer.MeasureText(GetText(), GetFont());
            Canvas style = new Canvas();
            // An empty fore colour falls back to black.
            style.SetColor((GetCurrentState().GetForeColor().IsEmpty()) ? PdfColor2.FromColor(System.Drawing.Color.Black) : GetCurrentState().GetForeColor());
            style.SetDrawFlags(DrawFlags.Fill);
            float x = (bounds.Width - textSize.Width) / 2;
            float y = (bounds.Height - textSize.Height) / 2;
            // Text larger than the area gives a negative offset, which is clamped to zero so the
            // text starts at the inset corner.
            x = this.NonNegative(x);
            y = this.NonNegative(y);
            renderer.DrawText(x + bounds.X, y + bounds.Y, GetText(), GetFont(), style, bounds);
        }

        private float NonNegative(float value)
        {
            if (value < 0)
                return 0;

            return value;
        }
    }
}
