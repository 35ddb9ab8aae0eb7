using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using System.Drawing;

namespace LanriVia
{

    // Repeating text element - extends RepeatingElement2
    internal class RepeatingTextElement : RepeatingElement2, FormComboBoxImpl, IItem, FormFieldImpl
    {
        #region Properties
        // Gets or sets the wrapped flag
        public bool Wrapped
        {
            get { return (Flags & ElementFlags.Wrapped) != 0; }
            set { if (value) Flags = Flags | ElementFlags.Wrapped; else Flags = Flags & ~ElementFlags.Wrapped; }
        }
        #endregion 

        #region Constructor
        // Initializes class instance
        public RepeatingTextElement(CanvasContext htmlToPdfConv, RectangleF locatorRect, string[] texts, FontHandle pdfDocument, ElementFactory parentCanvas) : base(htmlToPdfConv, locatorRect, texts, pdfDocument)
        {
            Flags = Flags | ElementFlags.TextContent;
            
            // Set the parent canvas
            element = parentCanvas;
        }
        #endregion 

        #region Methods
        protected override void Bind(ElementWalker walker)
        {
            string text;
            ElementLayouter layouter;
            CanvasElement2 font;

            if (element != null)
            {
                if ((PageEvent as CanvasProxy).GetPageMetrics() is TextElement)
                {
                    font = element.GetDefaultFont();
                    if (font != null)
                    {
                        CanvasProxy proxy = new CanvasProxy(font);
                        proxy.SetLineWidth(this.PageEvent.GetLineWidth());
                        proxy.SetClipped(this.PageEvent.IsClipped());
                        proxy.SetStroked(this.PageEvent.IsStroked());
                        proxy.SetDashed(this.PageEvent.IsDashed());
                        proxy.SetShadowed(this.PageEvent.IsShadowed());

                        this.PageEvent = proxy;
                    }
                }
                else
                {
                    element.RegisterFont(this.PageEvent);
                }
            }

            if (this.ChildNames.Length != 0)
                text = this.ChildNames[0];
            else
                text = string.Empty;

            if (LabelText == null || LabelText.Length == 0)
                LabelText = text;

            if (TitleText == null || TitleText.Length == 0)
                TitleText = text;

            if ((int)Style.GetFont() != 0)
                this.DrawBackground((GetSettings().GetStart() as RepeatingCanvas).Layout());
            else
                this.DrawShadow((GetSettings().GetStart() as RepeatingCanvas).Layout());

            StringBuilder sb = new StringBuilder();
            layouter = (GetSettings().GetStart() as RepeatingCanvas).Layout() as ElementLayouter;

            RenderContext options = layouter.CreateDefaultOptions();
            layouter.WriteElementMarkup(options, Style.GetStrokeBrush(), sb);
            layouter.WriteFont(this.PageEvent, sb);
            IPdfElement child = new PdfString(sb.ToString());
            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), child);

            if (this.Fitted)
            {
                System.Array.Sort(this.ChildNames, Comparer.Default);
            }

            if (this.Collapsed)
            {
                RectangleF bounds;

                bounds = CreateLayout().Bounds();
                bounds.X += 2f;
                bounds.Y += (bounds.Height - this.PageEvent.GetWidth()) / 2f;
                layouter.DrawTextAt(bounds.X, bounds.Y, text, this.PageEvent);
            }
        }

        #endregion 
    }
}
