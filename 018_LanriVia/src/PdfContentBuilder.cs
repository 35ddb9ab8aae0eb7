using System;
using System.Drawing;

using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// Builds the contents of a page: collects the elements added to it,
    /// maintains its resource dictionary and renders the elements
    /// </summary>
    internal class PdfContentBuilder : IContentBuilder
    {
        // the pages container, created on first use
        protected LayoutContainer Pages;

        // the navigation dictionary that receives the resources entry
        private DocumentNavigation navigation;

        // the resource dictionary
        protected BaseElement Resources;

        // flag indicating if the elements were rendered; elements added afterwards are rendered immediately
        private bool closed;

        // the list of added elements
        private ElementList elementList;

        // the document context
        private DocumentContext document;

        // the Helvetica font, created on first use
        private FontBase helveticaFont;

        /// <summary>
        /// Getter for the pages container
        /// </summary>
        /// <returns>the pages container</returns>
        public virtual LayoutContainer GetPages()
        {
            for (; Pages == null; )
            {
                Pages = new LayoutContainer();
                SetPagesEntry();
                break;
            }
            return Pages;
        }

        /// <summary>
        /// Getter for the element list
        /// </summary>
        /// <returns>the element list</returns>
        public virtual IElementList GetElementList()
        {
            for (; elementList == null; )
            {
                elementList = new ElementList(this.document);
                break;
            }
            return elementList;
        }

        /// <summary>
        /// Getter for the document context
        /// </summary>
        /// <returns>the document context</returns>
        public DocumentContext GetDocument()
        {
            return this.document;
        }

        /// <summary>
        /// Constructs a content builder based on a document context and a navigation dictionary
        /// </summary>
        /// <param name="documentContext">the document context</param>
        /// <param name="documentNavigation">the navigation dictionary</param>
        public PdfContentBuilder(DocumentContext documentContext, DocumentNavigation documentNavigation)
        {
            if (documentNavigation == null || documentContext == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("", 2));
            }

            this.document = documentContext;
            this.navigation = documentNavigation;
            elementList = new ElementList(documentContext);
            Initialize();
        }

        /// <summary>
        /// Prepares the resource dictionary
        /// </summary>
        protected virtual void Initialize()
        {
            this.Resources = new BaseElement();
            WriteResources(this.navigation);

            PrepareResources();
        }

        /// <summary>
        /// Creates the default element style
        /// </summary>
        /// <returns>a new default style</returns>
        public IElementStyle CreateDefaultStyle()
        {
            return new DefaultElementStyle();
        }

        /// <summary>
        /// Adds a text element
        /// </summary>
        /// <param name="graphics">the page graphics</param>
        /// <param name="bounds">the element bounds</param>
        /// <returns>the new element</returns>
        public ITextElement AddTextElement(PageGraphics graphics, RectangleF bounds)
        {
            while (true)
            {
                if (graphics == null)
                {
                    throw new Exception(PdfDocumentControl.DecryptString("", 4));
                }
                break;
            }

            var x = new TextElement2(graphics, bounds);
            x.Accept(this.GetDocument());
            this.GetElementList().Add(x);

            EnsureZapfDingbatsFont();
            RenderIfClosed(x);
            this.Resources.SetItem(PdfDocumentControl.DecryptString("", 4), new BooleanObject(true));

            return x;
        }

        /// <summary>
        /// Adds a text item with the default style
        /// </summary>
        /// <param name="graphics">the page graphics</param>
        /// <returns>the item that was added</returns>
        public ITextItem AddText(PageGraphics graphics)
        {
            while (true)
            {
                if (graphics == null)
                {
                    throw new Exception(PdfDocumentControl.DecryptString("", 10));
                }
                break;
            }

            return this.AddTextWithStyle(graphics, this.CreateDefaultStyle());
        }

        /// <summary>
        /// Adds a text item with the given style
        /// </summary>
        /// <param name="graphics">the page graphics</param>
        /// <param name="style">the element style</param>
        /// <returns>the item that was added</returns>
        public ITextItem AddTextWithStyle(PageGraphics graphics, IElementStyle style)
        {
            if (graphics == null || style == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("", 4));
            }

            var x = new RadioGroup(graphics);
            x.Accept(this.GetDocument());
            x.SetStyle(style);
            
            this.GetElementList().Add(x);

            this.RenderIfClosed(x);
            this.Resources.SetItem(PdfDocumentControl.DecryptString("", 4), new BooleanObject(true));

            return x;
        }

        /// <summary>
        /// Adds a formatted text element using the document's default font
        /// </summary>
        /// <param name="graphics">the page graphics</param>
        /// <param name="bounds">the element bounds</param>
        /// <param name="lines">the text</param>
        /// <returns>the element that was added</returns>
        public IFormattedText AddFormattedText(PageGraphics graphics, RectangleF bounds, string[] lines)
        {
            while (true)
            {
                if (graphics == null)
                {
                    throw new Exception(PdfDocumentControl.DecryptString("", 2));
                }
                break;
            }

            return this.AddFormattedTextWithFont(graphics, bounds, lines, this.GetDocument().GetDefaultFont());
        }

        /// <summary>
        /// Adds a formatted text element using the given font
        /// </summary>
        /// <param name="graphics">the page graphics</param>
        /// <param name="bounds">the element bounds</param>
        /// <param name="lines">the text</param>
        /// <param name="font">the font</param>
        /// <returns>the element that was added</returns>
        public IFormattedText AddFormattedTextWithFont(PageGraphics graphics, RectangleF bounds, string[] lines, IFont font)
        {
            if (graphics == null || font == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("", 11));
            }

            var x = new FormattedTextElement(graphics, bounds, lines, font, this);
            x.Accept(this.GetDocument());
            this.GetElementList().Add(x);

            this.RenderIfClosed(x);
            this.Resources.SetItem(PdfDocumentControl.DecryptString("", 11), new BooleanObject(true));

            return x;
        }

        /// <summary>
        /// Adds a list element using the document's default font
        /// </summary>
        /// <param name="graphics">the page graphics</param>
        /// <param name="bounds">the element bounds</param>
        /// <param name="items">the list items</param>
        /// <returns>the element that was added</returns>
        public IListElement AddListElement(PageGraphics graphics, RectangleF bounds, string[] items)
        {
            while (true)
            {
                if (graphics == null)
                {
                    throw new Exception(PdfDocumentControl.DecryptString("", 8));
                }
                break;
            }

            return this.AddListElementWithFont(graphics, bounds, items, this.GetDocument().GetDefaultFont());
        }

        /// <summary>
        /// Adds a list element using the given font
        /// </summary>
        /// <param name="graphics">the page graphics</param>
        /// <param name="bounds">the element bounds</param>
        /// <param name="items">the list items</param>
        /// <param name="font">the font</param>
        /// <returns>the element that was added</returns>
        public IListElement AddListElementWithFont(PageGraphics graphics, RectangleF bounds, string[] items, IFont font)
        {
            if (graphics == null || font == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("", 9));
            }

            var x = new ListElement(graphics, bounds, items, font, this);
            x.Accept(this.GetDocument());
            this.GetElementList().Add(x);

            this.RenderIfClosed(x);
            this.Resources.SetItem(PdfDocumentControl.DecryptString("", 9), new BooleanObject(true));
            return x;
        }

        /// <summary>
        /// Adds a label using the document's default font
        /// </summary>
        /// <param name="graphics">the page graphics</param>
        /// <param name="bounds">the element bounds</param>
        /// <param name="text">the label text</param>
        /// <returns>the element that was added</returns>
        public ILabel AddLabel(PageGraphics graphics, RectangleF bounds, string text)
        {
            while (true)
            {
                if (graphics == null)
                {
                    throw new Exception(PdfDocumentControl.DecryptString("", 0));
                }
                break;
            }

            return this.AddLabelWithFont(graphics, bounds, text, this.GetDocument().GetDefaultFont());
        }

        /// <summary>
        /// Adds a label using the given font
        /// </summary>
        /// <param name="graphics">the page graphics</param>
        /// <param name="bounds">the element bounds</param>
        /// <param name="text">the label text</param>
        /// <param name="font">the font</param>
        /// <returns>the element that was added</returns>
        public ILabel AddLabelWithFont(PageGraphics graphics, RectangleF bounds, string text, IFont font)
        {
            if (graphics == null || font == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("", 14));
            }

            var x = new LabelElement(graphics, bounds, text, font, this);
            x.Accept(this.GetDocument());
            this.GetElementList().Add(x);

            this.RenderIfClosed(x);
            this.Resources.SetItem(PdfDocumentControl.DecryptString("", 14), new BooleanObject(true));

            return x;
        }

        /// <summary>
        /// Adds a caption using the document's default font
        /// </summary>
        /// <param name="graphics">the page graphics</param>
        /// <param name="bounds">the element bounds</param>
        /// <param name="text">the caption text</param>
        /// <returns>the element that was added</returns>
        public ICaption AddCaption(PageGraphics graphics, RectangleF bounds, string text)
        {
            while (true)
            {
                if (graphics == null)
                {
                    throw new Exception(PdfDocumentControl.DecryptString("", 9));
                }
                break;
            }
            
            return this.AddCaptionWithFont(graphics, bounds, text, this.GetDocument().GetDefaultFont());
        }

        /// <summary>
        /// Adds a caption using the given font
        /// </summary>
        /// <param name="graphics">the page graphics</param>
        /// <param name="bounds">the element bounds</param>
        /// <param name="text">the caption text</param>
        /// <param name="font">the font</param>
        /// <returns>the element that was added</returns>
        public ICaption AddCaptionWithFont(PageGraphics graphics, RectangleF bounds, string text, IFont font)
        {
            if (graphics == null || font == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("", 11));
            }

            var x = new CaptionElement(graphics, bounds, text, font, this);
            x.Accept(this.GetDocument());
            this.GetElementList().Add(x);

            this.RenderIfClosed(x);
            this.Resources.SetItem(PdfDocumentControl.DecryptString("", 11), new BooleanObject(true));

            return x;
        }

        /// <summary>
        /// Adds an element drawn by a custom renderer
        /// </summary>
        /// <param name="graphics">the page graphics</param>
        /// <param name="bounds">the element bounds</param>
        /// <param name="renderer">the custom renderer</param>
        /// <returns>the element that was added</returns>
        internal ChoiceField AddCustomElement(PageGraphics graphics, RectangleF bounds, ICustomRenderer renderer)
        {
            if (renderer == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("", 16));
            }

            var x = new ChoiceField(graphics, bounds, renderer);
            x.Accept(this.GetDocument());
            this.GetElementList().Add(x);
            this.RenderIfClosed(x);
            this.UpdateCountEntry();

            return x;
        }

        /// <summary>
        /// Renders all the added elements and marks the builder as closed
        /// </summary>
        public virtual void RenderAll()
        {
            ElementEnumerator enumerator = this.GetElementList().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    IRenderable y = (IRenderable)enumerator.GetCurrent();
                    y.Render();
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            this.closed = true;
        }

        /// <summary>
        /// Prepares the resource dictionary entries
        /// </summary>
        private void PrepareResources()
        {
            this.SetElementListEntry();
            this.Resources.Add(PdfDocumentControl.DecryptString("", 17), new BooleanObject((elementList.Count > 0)));

            this.GetDocument().RegisterObject(this.Resources);
        }

        /// <summary>
        /// Writes the element list entry into the resource dictionary
        /// </summary>
        protected void SetElementListEntry()
        {
            this.Resources.SetItem(PdfDocumentControl.DecryptString("", 1), elementList.ToPdfObject());
        }

        /// <summary>
        /// Writes the pages container entry into the resource dictionary
        /// </summary>
        private void SetPagesEntry()
        {
            if (this.Pages != null)
            {
                this.Resources.SetItem(PdfDocumentControl.DecryptString("", 2), this.Pages);
            }
        }

        /// <summary>
        /// Writes the resource dictionary into the navigation dictionary
        /// </summary>
        /// <param name="target">the navigation dictionary</param>
        internal void WriteResources(DocumentNavigation target)
        {
            if (target != null)
            {
                var b = new EntryWrapper(this.Resources);
                target.SetItem(PdfDocumentControl.DecryptString("", 18), b);
            }
        }

        /// <summary>
        /// Sets and then removes the count entry of the resource dictionary
        /// </summary>
        private void UpdateCountEntry()
        {
            this.Resources.SetItem(PdfDocumentControl.DecryptString("", 16), new CountEntry(3L));
            this.Resources.RemoveItem(PdfDocumentControl.DecryptString("", 16));
        }

        /// <summary>
        /// Registers a font in the pages container if it is not registered yet
        /// </summary>
        /// <param name="font">the font</param>
        internal void ResolveFont(IFont font)
        {
            if (font == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("", 8));
            }

            FontReference reference = font as FontReference;
            if (reference == null)
            {
                return;
            }

            string name = reference.GetName();
            if (!GetPages().GetFooterNode().ContainsKey(name))
            {
                var y = new EntryWrapper(reference.GetFont());
                GetPages().GetFooterNode().Add(name, y);
            }
        }

        /// <summary>
        /// Makes sure the ZapfDingbats standard font is available
        /// </summary>
        private void EnsureZapfDingbatsFont()
        {
            IFontProvider provider = this.GetDocument().GetFontProvider() as IFontProvider;
            IFont x = provider.FindStandardFont(StandardFont.ZapfDingbats);
            if (x == null)
            {
                x = this.GetDocument().GetFontProvider().CreateStandardFont(StandardFont.ZapfDingbats);
            }
            this.ResolveFont(x);
        }

        /// <summary>
        /// Prepares the Helvetica standard font
        /// </summary>
        /// <returns>the Helvetica font or null if it is not available</returns>
        public FontBase GetHelveticaFont()
        {
            if (this.helveticaFont != null)
            {
                return this.helveticaFont;
            }

            IFontProvider provider = this.GetDocument().GetFontProvider() as IFontProvider;
            IFont x = provider.FindStandardFont(StandardFont.Helvetica);
            if (x == null)
            {
                x = this.GetDocument().GetFontProvider().CreateStandardFont(StandardFont.Helvetica);
            }

            FontReference y = x as FontReference;
            if (y == null)
            {
                return null;
            }

            FontBase font = y.GetFont();
            this.ResolveFont(x);
            this.helveticaFont = font;
            return this.helveticaFont;
        }

        /// <summary>
        /// Renders an element right away if the elements were already rendered
        /// </summary>
        /// <param name="element">the element</param>
        private void RenderIfClosed(IRenderable element)
        {
            if (closed)
            {
                element.Render();
            }
        }
    }
}
