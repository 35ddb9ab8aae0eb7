using System;
using System.Drawing;

namespace LanriVia
{
    internal class RepeatingCanvas6 : PdfDictionary, CanvasContext, BitmapData2, IDisposableResource, IDisposable
    {
        // Methods

        public RepeatingCanvas6(ElementWalker document, RepeatingElement source, Thickness eventHub)
        {
            if (document == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            if (source == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            this.document = document;
            this.Source = source;
            this.Initialize(eventHub);
        }

        
        public RepeatingCanvas6(ElementWalker document, RepeatingElement source, System.Drawing.SizeF size, Thickness eventHub) : this(document, source, eventHub)
        {
            if (!size.IsEmpty)
            {
                this.SetBoxSize(size);
            }
        }

        
        public RepeatingCanvas6(ElementWalker document, RepeatingElement source, System.Drawing.SizeF size, PageOrientation margins, Thickness eventHub) : this(document, source, size, eventHub)
        {
            this.SetMargins(margins);
        }

        
        protected RepeatingCanvas6(ElementWalker document, PdfDictionary source) : base(source)
        {
            if (source == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }

            this.document = document;
        }

        #region Properties

        public float GetContentHeight() => this.ContentSize.Height;

        public float GetContentWidth() => this.ContentSize.Width;

        public System.Drawing.SizeF GetContentSize() => this.ContentSize;

        public System.Drawing.SizeF GetBoxSize() => this.Box.Size;

        public void SetBoxSize(System.Drawing.SizeF size)
        {
            if (this.Box == null || this.Box.Size != size)
            {
                this.Box = new CanvasBox(size);
                this.RecalculateSize();
                this.ApplyBox(this.Box);
            }
        }

        public bool GetVisible() => this.Visible;

        public RepeatingCanvas6 GetParentCanvas() => this.parentCanvas;

        public void SetParentCanvas(RepeatingCanvas6 parent)
        {
            this.parentCanvas = parent;
        }

        public void SetVisible(bool visible)
        {
            this.Visible = visible;
        }

        public virtual bool GetShowOnFirstPage()
        {
            if (!this.Visible)
            {
                return this.showOnFirstPage;
            }
            return true;
        }

        public virtual void SetShowOnFirstPage(bool value)
        {
            if (this.showOnFirstPage == value)
            {
                return;
            }
            this.showOnFirstPage = value;
            this.RecalculateSize();
        }

        public virtual bool GetShowOnLastPage()
        {
            if (!this.Visible)
            {
                return this.showOnLastPage;
            }
            return true;
        }

        public virtual void SetShowOnLastPage(bool value)
        {
            if (this.showOnLastPage == value)
            {
                return;
            }
            this.showOnLastPage = value;
            this.RecalculateSize();
        }

        public virtual bool GetShowOnEvenPages()
        {
            if (!this.Visible)
            {
                return this.showOnEvenPages;
            }
            return true;
        }

        public virtual void SetShowOnEvenPages(bool value)
        {
            if (this.showOnEvenPages == value)
            {
                return;
            }
            this.showOnEvenPages = value;
            this.RecalculateSize();
        }

        public virtual bool GetShowOnOddPages()
        {
            if (!this.Visible)
            {
                return this.showOnOddPages;
            }

            return true;
        }

        public virtual void SetShowOnOddPages(bool value)
        {
            if (this.showOnOddPages == value)
            {
                return;
            }

            this.showOnOddPages = value;
            this.RecalculateSize();
        }

        public virtual RepeatingCanvas2 GetTopAnchor()
        {
            if (this.topAnchor != null)
            {
                return this.topAnchor;
            }
            return this.GetDocument().Metadata.Header;
        }

        public virtual void SetTopAnchor(RepeatingCanvas2 anchor)
        {
            if (this.topAnchor == anchor)
            {
                return;
            }

            if (this.topAnchor != null)
            {
                this.topAnchor.pages.Remove(this);
            }

            this.topAnchor = anchor;
            if (this.topAnchor != null)
            {
                this.topAnchor.pages.Add(this);
                this.topAnchor.Scope = CanvasAction.Top;
                if (this.GetDocument().Metadata.Canvases.Contains(this.topAnchor))
                {
                    this.GetDocument().Metadata.Canvases.Remove(this.topAnchor);
                }
            }
            this.RecalculateSize();
        }

        public virtual RepeatingCanvas2 GetBottomAnchor()
        {
            if (this.bottomAnchor != null)
            {
                return this.bottomAnchor;
            }
            return this.GetDocument().Metadata.Footer;
        }

        public virtual void SetBottomAnchor(RepeatingCanvas2 anchor)
        {
            if (this.bottomAnchor == anchor)
            {
                return;
            }

            if (this.bottomAnchor != null)
            {
                this.bottomAnchor.pages.Remove(this);
            }

            this.bottomAnchor = anchor;

            if (this.bottomAnchor != null)
            {
                this.bottomAnchor.pages.Add(this);
                this.bottomAnchor.Scope = CanvasAction.Bottom;
                if (this.GetDocument().Metadata.Canvases.Contains(this.bottomAnchor))
                {
                    this.GetDocument().Metadata.Canvases.Remove(this.bottomAnchor);
                }
            }

            this.RecalculateSize();
        }

        public virtual RepeatingCanvas2 GetLeftAnchor()
        {
            if (this.leftAnchor != null)
            {
                return this.leftAnchor;
            }
            return this.GetDocument().Metadata.FirstPage;
        }

        public virtual void SetLeftAnchor(RepeatingCanvas2 anchor)
        {
            if (this.leftAnchor == anchor)
            {
                return;
            }

            if (this.leftAnchor != null)
            {
                this.leftAnchor.pages.Remove(this);
            }

            this.leftAnchor = anchor;

            if (this.leftAnchor != null)
            {
                this.leftAnchor.pages.Add(this);
                this.leftAnchor.Scope = CanvasAction.Left;
                if (this.GetDocument().Metadata.Canvases.Contains(this.leftAnchor))
                {
                    this.GetDocument().Metadata.Canvases.Remove(this.leftAnchor);
                }
            }
            this.RecalculateSize();
        }

        public virtual RepeatingCanvas2 GetRightAnchor()
        {
            if (this.rightAnchor != null)
            {
                return this.rightAnchor;
            }
            return this.GetDocument().Metadata.LastPage;
        }

        public virtual void SetRightAnchor(RepeatingCanvas2 anchor)
        {
            if (this.rightAnchor == anchor)
            {
                return;
            }

            if (this.rightAnchor != null)
            {
                this.rightAnchor.pages.Remove(this);
            }

            this.rightAnchor = anchor;
            
            if (this.rightAnchor != null)
            {
                this.rightAnchor.pages.Add(this);
                this.rightAnchor.Scope = CanvasAction.Right;
                if (this.GetDocument().Metadata.Canvases.Contains(this.rightAnchor))
                {
                    this.GetDocument().Metadata.Canvases.Remove(this.rightAnchor);
                }
            }
            this.RecalculateSize();
        }

        public PageOrientation GetMargins() => this.Margins;

        public void SetMargins(PageOrientation margins)
        {
            if (this.Margins == margins)
            {
                return;
            }
            this.Margins = margins;
            this.ApplyMargins(margins);
        }

        public ElementList GetElements()
        {
            if (this.elements == null)
            {
                this.elements = new ElementList();
            }
            return this.elements;
        }

        public void SetElements(ElementList elements)
        {
            if (this.elements == elements)
            {
                return;
            }
            this.elements = elements;
        }

        public Thickness GetEventHub() => this.eventHub;

        public void AttachEventHub(Thickness eventHub)
        {
            if (this.eventHub == eventHub)
            {
                return;
            }
            this.eventHub.Changed -= new EventHandler(this.OnEventHubChanged);
            this.eventHub = eventHub;
            this.eventHub.Changed += new EventHandler(this.OnEventHubChanged);
            this.RecalculateSize();
        }

        public Thickness GetEventHubCopy() => this.GetEventHub();

        public virtual PdfPageDictionary GetChildLayout() => this.childLayout;

        public virtual void SetChildLayout(PdfPageDictionary layout)
        {
            if (layout == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }
            if (this.childLayout == layout)
            {
                return;
            }

            this.childLayout = layout;
            base.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), this.childLayout);
        }

        public virtual CanvasContent GetPainter()
        {
            if (this.painter == null)
            {
                this.painter = new ElementLayouter(this.GetDocument(), this);
            }
            return this.painter;
        }
        
        public ContentBuffer GetLayoutState()
        {
            if (this.layoutState == null)
            {
                this.layoutState = this.CreateLayoutState();
            }
            return this.layoutState;
        }

        public float GetLeftOffset()
        {
            return this.GetEventHub().Left + this.GetLeftAnchorWidth();
        }

        public float GetTopOffset()
        {
            return this.GetEventHub().Bottom + this.GetTopAnchorHeight();
        }

        public float GetRightOffset()
        {
            return this.GetEventHub().Top + this.GetRightAnchorWidth();
        }

        public float GetBottomOffset()
        {
            return this.GetEventHub().Right + this.GetBottomAnchorHeight();
        }

        public RepeatingCanvasCollection GetLayoutItems() => this.GetLayoutState().GetObjectTable();

        internal float GetTopAnchorHeight()
        {
            if (this.GetTopAnchor() == null || this.GetShowOnFirstPage())
            {
                return 0f;
            }
            return this.GetTopAnchor().Size.Height;
        }

        internal float GetBottomAnchorHeight()
        {
            if (this.GetBottomAnchor() == null || this.GetShowOnLastPage())
            {
                return 0f;
            }
            return this.GetBottomAnchor().Size.Height;
        }

        internal float GetLeftAnchorWidth()
        {
            if (this.GetLeftAnchor() == null || this.GetShowOnEvenPages())
            {
                return 0f;
            }
            return this.GetLeftAnchor().Size.Width;
        }

        internal float GetRightAnchorWidth()
        {
            if (this.GetRightAnchor() == null || this.GetShowOnOddPages())
            {
                return 0f;
            }
            return this.GetRightAnchor().Size.Width;
        }

        public ElementWalker GetDocument() => this.document;

        public void SetDocument(ElementWalker document)
        {
            if (document == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            this.document = document;
        }

        public bool IsDisposed() => this.disposed;
        #endregion

        public ElementKind GetPageNumberElement()
        {
            ElementKind kind = ElementKind.None;
            IPdfElement entry = this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)];
            if (entry is LongItem)
            {
                kind = (ElementKind)(int)(entry as LongItem).GetValue();
            }
            return kind;
        }

        public void AddPageNumberElement(ElementKind kind)
        {
            base.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), new LongItem((long)(int)kind));
        }

        private Thickness eventHub = Thickness.Zero;
        protected PageOrientation Margins;
        protected IPdfElement Source;
        private PdfPageDictionary childLayout;
        private CanvasContent painter;
        private ElementWalker document;
        private RepeatingCanvas6 parentCanvas;
        protected CanvasBox Box;
        protected System.Drawing.SizeF ContentSize;
        private RepeatingCanvas2 topAnchor;
        private RepeatingCanvas2 bottomAnchor;
        private RepeatingCanvas2 leftAnchor;
        private RepeatingCanvas2 rightAnchor;
        private ContentBuffer layoutState;
        private ElementList elements;
        
        public bool Visible;
        
        private bool showOnLastPage;
        
        private bool arranged;

        public bool Locked;

        private bool showOnFirstPage;

        private bool showOnEvenPages;

        private bool showOnOddPages;

        private bool disposed;

        
        public override void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            base.Dispose();

            this.topAnchor = null;
            this.bottomAnchor = null;
            this.leftAnchor = null;
            this.rightAnchor = null;
            this.elements = null;

            if (this.childLayout != null)
            {
                this.childLayout.Dispose();
                this.childLayout = null;
            }

            this.painter = null;

            if (this.layoutState != null)
            {
                this.layoutState.Dispose();
                this.layoutState = null;
            }

            if (this.eventHub != null)
            {
                this.eventHub.Changed -= new System.EventHandler(this.OnEventHubChanged);
                this.eventHub = null;
            }

            this.arranged = false;
            this.disposed = true;
        }

        public BitmapData2 FindPageElement(bool createNew)
        {
            ItemSource pages = this.GetDocument().Pages;
            int index = pages.IndexOf(this);

            if (createNew)
            {
                return this.GetDocument().BuildIndexedElement(index + 1, this.GetBoxSize(), this.GetMargins(), this.GetEventHub()) as BitmapData2;
            }

            if (index == pages.Count - 1)
            {
                return this.GetDocument().BuildSizedElement(this.GetBoxSize(), this.GetMargins(), this.GetEventHub()) as BitmapData2;
            }

            return this.GetDocument().Pages.GetItem(index + 1) as BitmapData2;
        }

        public virtual ElementGroup GetUnsupportedValue() => throw new NotSupportedException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

        internal RepeatingCanvas6 CloneCanvas(ElementWalker document, RepeatingElement source)
        {
            this.ArrangeElements(true);
            this.EnsureEntries();
            this.ApplyPageCount();

            RepeatingCanvas6 clone = new RepeatingCanvas6(document, this)
            {
                Box = this.Box,
                ContentSize = this.ContentSize,
                Margins = this.Margins
            };
            clone.SetSource(source);
            clone.SetChildLayout(new PdfPageDictionary(this.GetChildLayout()));
            clone.layoutState = new ContentBuffer(this.GetLayoutState(), this.GetLayoutState().ToBytes());
            clone.SubscribeEvents();
            return clone;
        }

        
        public override void Serialize(PdfStreamWriter writer)
        {
            if (writer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }

            this.ArrangeElements(true);
            this.EnsureEntries();
            this.ApplyPageCount();

            base.Serialize(writer);
        }

        
        internal void PrepareElements(PdfStreamWriter writer)
        {
            this.WriteElements(writer);
        }

        
        private void OnDocumentChanged(object sender, EventArgs e)
        {
            this.RecalculateSize();
        }

        
        private void OnEventHubChanged(object sender, EventArgs e)
        {
            this.RecalculateSize();
        }

        
        private void SetSource(IPdfElement source)
        {
            this.Source = source;
            this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), new PageWrapper(source));
        }

        protected void LayoutBlock(ElementList list, bool atStart, bool redraw)
        {
            if (list == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }

            CanvasCollection canvases = this.GetDocument().Metadata.Canvases;
            if (canvases == null || canvases.Count <= 0)
            {
                return;
            }

            ContentBuffer state = this.CreateLayoutState();
            if (!this.LayoutBlockItems(atStart, state, redraw))
            {
                return;
            }

            PageWrapper wrapper = this.CreateWrapper(state);
            list.InsertElement(atStart ? 0 : list.Count, wrapper);
        }

        protected bool LayoutBlockItems(bool atStart, ContentBuffer state, bool redraw)
        {
            if (state == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }

            CanvasCollection canvases = this.GetDocument().Metadata.Canvases;
            bool drawn = false;
            ContentBuffer previous = null;
            try
            {
                previous = this.GetLayoutState();
                this.layoutState = state;
                int count = canvases.Count;
                for (int i = 0; i < count; i++)
                {
                    RepeatingCanvas2 anchor = canvases[i];
                    if (!this.ShouldDrawAnchor(anchor, atStart))
                    {
                        continue;
                    }

                    PdfState pageState = new PdfState(this.GetDocument().Pages.IndexOf(this), anchor);
                    anchor.RaiseRendering(pageState);
                    if (pageState.Handled)
                    {
                        continue;
                    }

                    anchor.DrawRepeatingCanvas(this, redraw);
                    this.DrawAnchor(anchor);
                    drawn = true;
                }
            }
            finally
            {
                this.layoutState = previous;
            }
            return drawn;
        }

        private void DrawAnchor(RepeatingCanvas2 anchor)
        {
            RepeatingCanvas canvas = anchor.GetCanvas() as RepeatingCanvas;
            if (canvas == null)
            {
                return;
            }

            foreach (CaptionBox caption in canvas.GetChildren())
            {
                System.Drawing.RectangleF placement = anchor.GetPlacement(this);
                System.Drawing.PointF all = new System.Drawing.PointF(placement.Location.X + caption.Bounds.X, placement.Location.Y + caption.Bounds.Y);
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(all, new System.Drawing.SizeF(caption.Bounds.Width, caption.Bounds.Height));
                this.document.AddCaption(this, bounds, caption.Text);
            }
        }

        public void RecalculateSize()
        {
            this.ContentSize = new System.Drawing.SizeF(this.GetBoxSize().Width - this.GetEventHub().Left - this.GetEventHub().Top - this.GetLeftAnchorWidth() - this.GetRightAnchorWidth(),
                this.GetBoxSize().Height - this.GetEventHub().Bottom - this.GetEventHub().Right - this.GetTopAnchorHeight() - this.GetBottomAnchorHeight());
        }

        protected void ApplyMargins(PageOrientation orientation)
        {
            float width;
            float height;

            if (orientation == PageOrientation.Landscape2)
            {
                width = Math.Min(GetBoxSize().Width, GetBoxSize().Height);
                height = Math.Max(GetBoxSize().Width, GetBoxSize().Height);
            }
            else
            {
                height = Math.Min(GetBoxSize().Width, GetBoxSize().Height);
                width = Math.Max(GetBoxSize().Width, GetBoxSize().Height);
            }

            this.ResizeBox(new SizeF(width, height));
            this.RecalculateSize();
        }

        protected void ApplyBox(CanvasBox box)
        {
            if (box == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            this.SetMargins(box.Width < box.Height ? PageOrientation.Portrait2 : PageOrientation.Landscape2);
        }

        private ContentBuffer CreateLayoutState()
        {
            return new ContentBuffer();
        }

        internal void ArrangeElements(bool redraw)
        {
            if (this.arranged)
            {
                return;
            }

            ElementList list = this.CreateElementList();
            if (this.Locked && list != null && list.Count > 0)
            {
                ContentBuffer head = new ContentBuffer();
                head.Write(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
                list.InsertElement(0, this.CreateWrapper(head));
                ContentBuffer tail = new ContentBuffer();
                tail.Write(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
                list.AddElement(this.CreateWrapper(tail));
            }
            if (list == null)
            {
                list = new ElementList();
            }
            this.LayoutBlock(list, true, redraw);
            list.AddElement(this.CreateWrapper(this.GetLayoutState()));
            this.LayoutBlock(list, false, redraw);
            this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), list);
            this.DrawAnchors();
            this.arranged = true;
        }

        private void SubscribeEvents()
        {
            this.GetDocument().Metadata.Changed += new EventHandler(this.OnDocumentChanged);
            this.GetEventHub().Changed -= new EventHandler(this.OnEventHubChanged);
            this.GetEventHub().Changed += new EventHandler(this.OnEventHubChanged);
        }

        protected virtual void UpdateLayout()
        {
            if (this.GetLayoutState().Length() <= 0L && this.GetLayoutState().GetObjectTable().Count <= 0)
            {
                return;
            }
            float left = this.GetEventHub().Left;
            float right = this.GetEventHub().Right;
            float width = this.GetBoxSize().Width - this.GetEventHub().Left - this.GetEventHub().Top;
            float height = this.GetBoxSize().Height - this.GetEventHub().Right - this.GetEventHub().Bottom;
            LayoutResult result = (this.GetPainter() as ElementLayouter).BuildPathData(left, right, width, height);
            this.GetLayoutState().GetObjectTable().Insert(0, result);
        }

        private void DrawAnchors()
        {
            if (!this.GetShowOnFirstPage() && this.topAnchor != null)
            {
                this.topAnchor.DrawRepeatingCanvas(this, true);
                this.DrawAnchor(this.topAnchor);
            }
            if (!this.GetShowOnLastPage() && this.bottomAnchor != null)
            {
                this.bottomAnchor.DrawRepeatingCanvas(this, true);
                this.DrawAnchor(this.bottomAnchor);
            }
            if (!this.GetShowOnEvenPages() && this.leftAnchor != null)
            {
                this.leftAnchor.DrawRepeatingCanvas(this, true);
                this.DrawAnchor(this.leftAnchor);
            }
            if (!this.GetShowOnOddPages() && this.rightAnchor != null)
            {
                this.rightAnchor.DrawRepeatingCanvas(this, true);
                this.DrawAnchor(this.rightAnchor);
            }
        }

        private void ResizeBox(System.Drawing.SizeF size)
        {
            this.Box.Width = size.Width;
            this.Box.Height = size.Height;
        }

        private void Initialize(Thickness eventHub)
        {
            this.Margins = PageOrientation.Landscape2;
            this.childLayout = new PdfPageDictionary();
            this.SetBoxSize(PageSizeConverter.ToSizeF(DradaVexPdf.PdfPageSize.A4));
            if (!this.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)))
            {
                TextValue key = this.MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
                this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), key);
            }
            if (eventHub != null)
            {
                this.AttachEventHub(eventHub.Clone() as Thickness);
            }
            this.SubscribeEvents();
        }

        
        private void ApplyPageCount()
        {
            if (this.elements != null &&
                (!this.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)) ||
                 this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)] is PageWrapper))
            {
                TextValue key = this.MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
                base.SetElement(key, this.elements);
            }
            if (this.GetDocument().Pages.Count <= 0)
            {
                return;
            }
            LongItem count = new LongItem((long)this.GetDocument().Pages.Count);
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), count);
        }

        private void EnsureEntries()
        {
            if (!this.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
            {
                if (this.Box == null)
                {
                    this.Box = new CanvasBox(PageSizeConverter.ToSizeF(DradaVexPdf.PdfPageSize.A4));
                }
                this.Add(this.MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)), this.Box);
            }
            if (this.document.RepeatMode() == ColorMode.Repeat && !this.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
            {
                this.Add(this.MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)), this.Box);
            }
            if (!this.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
            {
                this.Add(this.MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)), this.GetChildLayout());
            }
            if (!this.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
            {
                this.Add(this.MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)), new PageWrapper(this.Source));
            }
            this.UpdateLayout();
        }

        private void WriteElements(PdfStreamWriter writer)
        {
            if (writer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }

            IPdfElement entry = this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)];
            ElementList list = entry as ElementList;
            if (list == null)
            {
                this.RenderElement(entry, writer);
                return;
            }

            for (int index = 0; index < list.Count; index++)
            {
                IPdfElement element = list.GetItem(index);
                this.RenderElement(element, writer);
            }
        }

        protected virtual void RenderElement(IPdfElement element, PdfStreamWriter writer)
        {
            if (writer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            }
            if (element == null)
            {
                return;
            }
            if (element is PageWrapper)
            {
                element = (element as PageWrapper).Inner;
            }
            writer.Owner.Renderer().WriteElement(element, writer);
            if (!writer.Owner.IsActive())
            {
                return;
            }
            IDisposableResource disposable = element as IDisposableResource;
            if (disposable != null)
            {
                ((IDisposable)disposable).Dispose();
            }
        }

        
        protected ElementList CreateElementList()
        {
            return this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)] as ElementList;
        }

        
        private bool ShouldDrawAnchor(RepeatingCanvas2 anchor, bool atStart)
        {
            if (anchor == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }

            if (!anchor.ShouldRenderOnPage(this) || anchor.IsVisible != atStart)
            {
                return false;
            }

            bool result;
            switch (anchor.Scope)
            {
                case CanvasAction.Top:
                    result = !this.GetShowOnFirstPage() && this.topAnchor == null;
                    break;
                case CanvasAction.Bottom:
                    result = !this.GetShowOnLastPage() && this.bottomAnchor == null;
                    break;
                case CanvasAction.Left:
                    result = !this.GetShowOnEvenPages() && this.leftAnchor == null;
                    break;
                case CanvasAction.Right:
                    result = !this.GetShowOnOddPages() && this.rightAnchor == null;
                    break;
                default:
                    result = true;
                    break;
            }
            return result;
        }

        private PageWrapper CreateWrapper(ContentBuffer state)
        {
            if (state == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }

            PageWrapper wrapper = new PageWrapper(state);
            wrapper.IsWrapper = true;
            return wrapper;
        }
    }
}
