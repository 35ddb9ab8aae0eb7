/*
 * Lazily resolves entries from the document dictionary through the resolver and caches the results
 * in fields, so repeated reads skip the lookup. ElementList, TextValue, LabelValue, BoundingRect
 * and GetCachedCanvas fill their cache on first use and return it afterward, while the text
 * setters update the cached PdfString in place or create one and store it in the document. Several
 * IElement members return fixed values and drop anything assigned to them. Both document and
 * resolver must be set before any lazy member runs.
 */
using System;
using System.Drawing;

namespace LanriVia
{
    internal partial class ElementRenderer : PdfObjectBase, IPageEventHandler, IDisposable, IElement, IPdfWritable
    {
        #region Private Fields

        private PageEventBase document;

        private IObjectResolver resolver;

        private RenderPhase phase;

        private DrawCallback startHandler;

        private WriteCallback writeHandler;

        private DrawCallback endHandler;

        private WriteCallback resetHandler;

        private LayoutState layout;

        private int flags;

        private bool isClosed;

        private object lastValue;

        private object pendingValue;

        private ElementList contentStream;

        private bool isVisible;

        private RenderState pageProvider;

        private FontCallback fontHandler;

        private PdfString textBlock;

        private PdfString labelBlock;

        private bool isLocked;

        private ContentTemplate currentText;

        private IntegerElement counter;

        private PdfString contentBlock;

        private StyleInfo canvas;

        private StyleInfo cachedCanvas;

        private IPageBox elementBox;

        private IMetadata style;

        #endregion

        #region Properties

        public IPageBox Bounds
        {
            get { return elementBox; }
            set { elementBox = value; }
        }

        public IMetadata Style
        {
            get { return style; }
            set { style = value; }
        }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        public ElementList ElementList
        {
            get
            {
                // Caches only a successful resolve: if the entry does not resolve to an
                // ElementList, contentStream stays null and the lookup runs again on the next
                // read.
                if (this.contentStream == null)
                {
                    this.contentStream = resolver.Resolve(document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 14))) as ElementList;

                    // During Loading, each item is wrapped in a PdfPageList, registered with
                    // resolver.Replace so later resolves of that item give the wrapper, and
                    // written back at the same index. This runs only on the first successful
                    // resolve because the list is cached afterward.
                    if (GetRenderPhase() == RenderPhase.Loading && this.contentStream != null)
                    {
                        for (int i = 0; i < this.contentStream.Count; i++)
                        {
                            IElement item = this.contentStream.ItemAt(i);
                            PdfPageList pageList = new PdfPageList(resolver, item);
                            resolver.Replace(item, pageList);
                            this.contentStream.SetItem(i, pageList);
                        }
                    }
                }

                return this.contentStream;
            }
        }

        public bool IsVisible
        {
            get { return this.isVisible; }
            set { this.isVisible = value; }
        }

        public string TextValue
        {
            get
            {
                if (textBlock == null)
                {
                    IElement entry = document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 11));
                    textBlock = resolver.Resolve(entry) as PdfString;

                    // A failed resolve returns null without caching anything, so the next read
                    // tries the lookup again.
                    if (textBlock == null)
                        return null;
                }

                return textBlock.Text;
            }
            set
            {
                // A null value clears the text only when the entry exists: the entry is removed
                // and the cache dropped, so the next read resolves afresh. A null value with no
                // entry present does not return here and goes on to the store path below.
                if (value == null && document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 13)) != null)
                {
                    document.RemoveEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 13));
                    textBlock = null;
                    return;
                }

                if (textBlock == null)
                {
                    IElement entry = document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 13));
                    textBlock = resolver.Resolve(entry) as PdfString;

                    // No existing string: a new PdfString is created with the value and stored in
                    // the document, and the assignment below then sets the same text again.
                    if (textBlock == null)
                    {
                        textBlock = new PdfString(value);
                        document.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 13), textBlock);
                    }
                }

                textBlock.Text = value;
            }
        }

        public ElementEventArgs EventArgs
        {
            get { return null; }
            set { }
        }

        public string LabelValue
        {
            get
            {
                if (labelBlock == null)
                {
                    IElement entry = document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 3));

                    // When the document has no entry under this key, WriteToken supplies one for
                    // the resolver.
                    if (entry == null)
                        entry = WriteToken(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 3));

                    labelBlock = resolver.Resolve(entry) as PdfString;

                    if (labelBlock == null)
                        return null;
                }

                return labelBlock.Text;
            }
            set
            {
                // Null is rejected with an exception, so a label cannot be cleared through this
                // setter.
                if (value == null)
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 12));

                if (labelBlock == null)
                {
                    IElement entry = document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 12));
                    labelBlock = resolver.Resolve(entry) as PdfString;

                    // A newly created string already holds the value, so it returns here; an
                    // existing or resolved string is updated in place below.
                    if (labelBlock == null)
                    {
                        labelBlock = new PdfString(value);
                        document.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 12), labelBlock);
                        return;
                    }
                }

                labelBlock.Text = value;
            }
        }

        public RectangleF BoundingRect
        {
            get
            {
                // Computed once while still Empty, then the Y axis is flipped against the page
                // height. For example, page height 792 with a rect at Y 100 and height 50 gives Y
                // = 792 - (100 + 50) = 642.
                if (boundingRect == RectangleF.Empty)
                {
                    boundingRect = this.WriteStringLiteral(document);
                    SizeF pageSize = GetPageContext().GetSize();
                    boundingRect.Y = pageSize.Height - (boundingRect.Y + boundingRect.Height);
                }

                return boundingRect;
            }
            // Assignments are ignored; the value always comes from the lazy computation above.
            set { }
        }

        public bool IsLocked
        {
            get { return isLocked; }
            set { }
        }

        public bool IsMarked
        {
            get { return false; }
            set { }
        }

        public ElementOwner Owner
        {
            get { return null; }
            set { }
        }

        public StyleInfo Canvas
        {
            get { return this.canvas; }
            set { this.canvas = value; }
        }

        #endregion

        #region Methods

        private bool GetIsAttached()
        {
            return this.isClosed;
        }

        public bool ResolvePlacement()
        {
            return false;
        }

        public IElementKey GetPageContext()
        {
            // Resolved on every call and not cached; gives null when the entry does not resolve to
            // an IElementKey.
            return resolver.Resolve(document.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", 16))) as IElementKey;
        }

        public StyleInfo GetCachedCanvas()
        {
            // The style starts from the page context's defaults. A non-empty content block
            // replaces it: the text is parsed, its Text part is converted into the style and its
            // Width becomes the font size. The result is cached after the first call.
            if (cachedCanvas == null)
            {
                cachedCanvas = GetPageContext().GetDefaults().CreateStyle();

                if (GetContentBlock().Text != string.Empty)
                {
                    ElementAttachment attachment = this.ParseSizedText(GetContentBlock().Text);
                    cachedCanvas = ConvertToToken(attachment.Text);
                    cachedCanvas.SetFontSize(attachment.Width);
                }
            }

            return cachedCanvas;
        }

        #endregion
    }
}
