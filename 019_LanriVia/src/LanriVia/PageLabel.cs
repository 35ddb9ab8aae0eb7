using System;
using System.Drawing;

using DradaVexPdf;

namespace LanriVia
{
    class PageLabel : CanvasElementBase, NativeButton, FormFieldImpl
    {
        private FontHandle _textFont;
        private string _text;

        public string Title
        {
            get
            {
                if (_text == null)
                    _text = String.Empty;
                return _text;
            }
            set { _text = value == null ? String.Empty : value; }
        }

        public FontHandle Content
        {
            get { return _textFont; }
            set
            {
                if (!ReferenceEquals(_textFont, value))
                    _textFont = PdfHelper.ResolveObject(value);
            }
        }

        #region constructors

        public PageLabel(CanvasContext canvas, RectangleF bounds,
            string text, FontHandle font, ElementFactory elementFactory)
            : base(canvas, bounds)
        {
            this.Flags = this.Flags | ElementFlags.AvoidElementCut;
            this.Flags = this.Flags & (~(ElementFlags.IsRepeatableOnBreakingPage));

            this.Title = text;
            this.Content = font;

            this.element = elementFactory;
        }

        #endregion

        protected internal override string GetTitle()
        {
            return RepeatingCanvasInPdfPageEventParams.DecodeString(String.Empty, 4);
        }

        protected override void Bind(ElementWalker walker)
        {
            this.LabelText = this.Title;
            this.AppearanceText = this.Title;

            if (this.Style.GetFont() == 0)
                this.DrawContent((this.GetSettings().GetStart() as RepeatingCanvas).Layout(), true);
            else
                this.DrawBackground((this.GetSettings().GetStart() as RepeatingCanvas).Layout());

            this.DrawCanvas((this.GetSettings().GetStart() as RepeatingCanvas).Layout());
        }

        protected override void LayoutElement(RepeatingCanvas8 canvas)
        {
            canvas.SetBounds(this.Bounds);
        }

        void DrawCanvas(CanvasContent canvas)
        {
            SizeF size;
            CanvasSettings textFormat;
            float xx, yy;

            RectangleF rect = this.Bounds;
            this.InflateRectangle(ref rect, 1f);

            size = canvas.MeasureTextSize(this.Title, this.Content);

            textFormat = new CanvasSettings();
            textFormat.SetGlow(this.Style.GetStrokeBrush().IsEmpty ? PdfColor2.FromColor(Color.Black) : this.Style.GetStrokeBrush());
            textFormat.SetStroke(RenderMode.Left);

            // center the rectangle for the font size
            xx = (rect.Width - size.Width) / 2;
            yy = (rect.Height - size.Height) / 2;
            xx = Pos(xx);
            yy = Pos(yy);

            canvas.DrawTextAtInBounds(xx + rect.X, yy + rect.Y, this.Title, this.Content, textFormat, rect);
        }

        private float Pos(float x)
        {
            return (x < 0) ? 0 : x;
        }
    }
}
