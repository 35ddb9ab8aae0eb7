using System;

using System.Drawing;

namespace LanriVia
{
    class PageElement : ElementBase2
    {
        private CertificateContext style;
        private string title;
        private ElementWalker document;
        private RepeatingCanvasPageEvent pageEvent;
        private CanvasContext canvasContext;
        private string text;
        private string description;
        private CanvasElement canvasElement;
        private bool visible;
        private ElementBounds bounds;

        internal CanvasElement GetCanvas()
        {
            return this.canvasElement;
        }

        public IBoundsAccessor GetSettings()
        {
            return this.canvasElement.GetSettings();
        }

        public string GetText()
        {
            return this.text;
        }

        public void SetText(string value)
        {
            if (value != this.text)
            {
                this.text = value;
            }
        }

        public string GetDescription()
        {
            return this.description;
        }

        public void SetDescription(string value)
        {
            if (value != this.description)
            {
                this.description = value;
            }
        }

        public ElementWalker GetDocument()
        {
            return this.document;
        }

        public string GetTitle()
        {
            return this.title;
        }

        public void SetTitle(string value)
        {
            if (value != this.title)
            {
                this.title = value;
            }
        }

        public NativeCertificate GetStyle()
        {
            return this.style;
        }

        public FieldFlags GetLayoutItem()
        {
            return this.canvasElement.CreateLayout().Options();
        }

        public void SetLayoutItem(FieldFlags value)
        {
            if (this.canvasElement.CreateLayout().Options() != value)
            {
                this.canvasElement.CreateLayout().SetOptions(value);
            }
        }

        public bool IsVisible()
        {
            return this.visible;
        }

        public void SetVisible(bool value)
        {
            this.visible = value;
        }

        public ElementBounds GetBounds()
        {
            return this.bounds;
        }

        public void SetBounds(ElementBounds value)
        {
            this.bounds = value;
        }

        public PageElement(ElementWalker document, NativeCertificate style, CanvasContext canvasContext, RectangleF rectangle)
        {
            if (document == null)
            {
                throw new Exception("");
            }
            if (style == null)
            {
                throw new Exception("");
            }
            this.document = document;
            this.style = style.Clone() as CertificateContext;
            this.canvasContext = canvasContext;
            this.pageEvent = new RepeatingCanvasPageEvent(this.document, this);
            this.GetDocument().RegisterElement(this.pageEvent);
            ElementFactory factory = document.ContentWriter as ElementFactory;
            this.canvasElement = factory.AddPageEventCanvas(canvasContext, rectangle, this.pageEvent);
        }
    }
}
