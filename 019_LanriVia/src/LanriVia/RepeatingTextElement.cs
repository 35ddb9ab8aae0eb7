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
            set { if (value) this.ᝣ(Flags | ElementFlags.Wrapped); else this.ᝣ(Flags & ~ElementFlags.Wrapped); }
        }
        #endregion 

        #region Constructor
        // Initializes class instance
        public RepeatingTextElement(CanvasContext htmlToPdfConv, RectangleF locatorRect, string[] texts, FontHandle pdfDocument, ElementFactory parentCanvas) : base(htmlToPdfConv, locatorRect, texts, pdfDocument)
        {
            this.ᝣ(Flags | ElementFlags.TextContent);
            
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
                        proxy.__nedc095abad6ad6b6c001fa10(this.PageEvent.__n5a444e22c3bdc807ca5f3f66());
                        proxy.SetClipped(this.PageEvent.__na389b274bf2f38fb71e2fe6e());
                        proxy.SetStroked(this.PageEvent.__n32e1e6b9741cd3cc0153d6ff());
                        proxy.SetDashed(this.PageEvent.__nf3ec19724b1e09e35ee10154());
                        proxy.SetDashed(this.PageEvent.__nae7ffd98b9f328fa06ea82a3());

                        this.PageEvent = proxy;
                    }
                }
                else
                {
                    element.ᜃ(this.PageEvent);
                }
            }

            if (this.ChildNames.Length != 0)
                text = this.ChildNames[0];
            else
                text = string.Empty;

            if (LabelText == null || LabelText.Length == 0)
                this.ᝥ(text);

            if (TitleText == null || TitleText.Length == 0)
                this.ᝧ(text);

            if ((int)__n8e460346e8391531988bbcb9().ᦱ() != 0)
                this.ᝥ(__n844e20388dd97f9e974f1348().__n05c222bb61bee50d74251095());
            else
                this.ᝧ(__n844e20388dd97f9e974f1348().__n05c222bb61bee50d74251095());

            StringBuilder sb = new StringBuilder();
            layouter = __n844e20388dd97f9e974f1348().__n05c222bb61bee50d74251095() as ElementLayouter;

            RenderContext options = layouter.CreateDefaultOptions();
            layouter.WriteElementMarkup(options, __n8e460346e8391531988bbcb9().ᦵ(), sb);
            layouter.AppendValue(this.PageEvent, sb);
            IPdfElement child = new PdfString(sb.ToString());
            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), child);

            if (this.Fitted)
            {
                System.Array.Sort(this.ChildNames, Comparer.Default);
            }

            if (__n956e6de7a9f35b6174829277())
            {
                RectangleF bounds;

                bounds = CreateLayout().ᜀ();
                bounds.X += 2f;
                bounds.Y += (bounds.Height - this.PageEvent.ᨱ()) / 2f;
                layouter.DrawTextAt(bounds.X, bounds.Y, text, this.PageEvent);
            }
        }

        #endregion 
    }
}
