/*
 * Represents one PDF page as a dictionary that tracks its page box, orientation, style margins and
 * four optional canvas slots (header, footer, background, overlay), and keeps a derived
 * ContentSize current. The setters for the box, style, flags and canvases end in
 * RecalculateContentSize, and change events from the style and the document canvases call it too.
 * Before the page is written or copied, LayoutInternal builds the child content list once. That
 * list holds document canvases drawn before the main text layout, then the layout itself, then
 * canvases drawn after it, and the page's own canvases are drawn last. WriteEntries and
 * WriteChildrenEntry then fill dictionary entries, and RenderChildren streams the child list to a
 * writer.
 */
using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// Page object holding the page box, the style, the repeating canvases
    /// and the content streams of a PDF page.
    /// </summary>
    internal class RepeatingCanvas5 : PdfDictionary, AnnotationParent, ElementContent, IDocumentReader, IDisposable
    {
        /// <summary>
        /// When true, IsVisible, HasTopBorder, HasBottomBorder and IsFirstPageOnly all return true
        /// whatever their fields hold. That zeroes every canvas size in the space calculations and
        /// suppresses canvas drawing. SetInitialized does not recalculate ContentSize.
        /// </summary>
        public bool Initialized;
        /// <summary>
        /// Only read by LayoutInternal, where it wraps an existing child list with an extra content
        /// element at each end.
        /// </summary>
        public bool IsPreview;
        /// <summary>
        /// Derived value: the box size minus the style margins and the four canvas extents;
        /// refreshed by RecalculateContentSize and not meant to be set directly.
        /// </summary>
        protected SizeF ContentSize;
        protected Alignment Position2;
        protected ElementBox Body;
        protected IPdfObject Owner;
        private bool isVisible;
        private bool hasTopBorder;
        private bool hasBottomBorder;
        private bool disposed;
        private bool firstPageOnly;
        private RepeatingCanvas2 header;
        private RepeatingCanvas2 footer;
        private RepeatingCanvas2 background;
        private RepeatingCanvas2 overlay;
        private ElementList children;
        private ContentElement2 contents;
        private BezierDrawer renderer;
        private ContentBase textLayout;
        /// <summary>
        /// Guards LayoutInternal so the child list is built only once per instance; only Dispose
        /// resets it.
        /// </summary>
        private bool childrenCreated;
        private PdfContext document;
        private RepeatingCanvas5 parentCanvas;
        /// <summary>
        /// Field initializer, so every constructor, the copy constructor included, starts with a
        /// fresh default style.
        /// </summary>
        private ElementStyle style = ElementStyle.CreateDefault();

        #region construction and destruction

        public RepeatingCanvas5(PdfContext document, RepeatingCanvasEvent owner, ElementStyle style)
        {
            // Both arguments are required because Initialize immediately reads document canvases
            // through RecalculateContentSize.
            if (document == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            if (owner == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

            this.document = document;
            Owner = owner;
            // Initialize sets the A4 box, the optional cloned style and the event subscriptions.
            Initialize(style);
        }

        public RepeatingCanvas5(PdfContext document, RepeatingCanvasEvent owner, SizeF size, ElementStyle style)
            : this(document, owner, style)
        {
            // An empty size keeps the A4 box set by Initialize.
            if (!size.IsEmpty)
                SetBoxSize(size);
        }

        public RepeatingCanvas5(PdfContext document, RepeatingCanvasEvent owner, SizeF size, Alignment position, ElementStyle style)
            : this(document, owner, size, style)
        {
            // Applied after the size, so an opposite orientation swaps the dimensions: a 600 by
            // 800 size with Landscape ends as 800 by 600.
            SetPosition(position);
        }

        /// <summary>
        /// Copy constructor, used by CreateCopy.
        /// </summary>
        protected RepeatingCanvas5(PdfContext document, PdfDictionary source)
            : base(source)
        {
            // This constructor skips Initialize. Callers such as CreateCopy must assign the box,
            // contents, owner and handlers themselves.
            if (source == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

            this.document = document;
        }

        /// <summary>
        /// Releases the canvases, the contents and the layout of this instance
        /// </summary>
        public override void Dispose()
        {
            // A second call returns here, so contents and layout are disposed only once.
            if (disposed)
                return;

            base.Dispose();

            // Canvases and children are only dropped here; this page stays in each canvas's
            // Entries list.
            if (header != null)
                header = null;
            if (footer != null)
                footer = null;
            if (background != null)
                background = null;
            if (overlay != null)
                overlay = null;
            if (children != null)
                children = null;

            if (contents != null)
            {
                contents.Dispose();
                contents = null;
            }

            if (renderer != null)
                renderer = null;

            if (textLayout != null)
            {
                textLayout.Dispose();
                textLayout = null;
            }

            // The handler is removed so the style no longer calls RecalculateContentSize on a
            // disposed page.
            if (ElementStyle.NotEqual(style, null))
            {
                // A new delegate instance still removes the earlier subscription, because .NET
                // delegates compare equal by target and method.
                style.RemoveChangedHandler(new EventHandler(OnStyleChanged));
                style = null;
            }

            childrenCreated = false;
            disposed = true;
        }

        #endregion

        #region public properties

        public float ContentHeight()
        {
            return ContentSize.Height;
        }

        public float ContentWidth()
        {
            return ContentSize.Width;
        }

        public SizeF GetContentSize()
        {
            return ContentSize;
        }

        public SizeF BoxSize()
        {
            // Throws if Body is null; Initialize always sets it, but the copy constructor relies
            // on CreateCopy assigning it.
            return Body.GetSize();
        }

        public void SetBoxSize(SizeF value)
        {
            // Returns early only when a box already exists with the same size; otherwise the box
            // is replaced by a new one.
            if (Body != null && !(Body.GetSize() != value))
                return;

            Body = new ElementBox(value);
            RecalculateContentSize();
            // The orientation is derived from the new box, so the following ApplyFitMode keeps the
            // same dimensions and only Position2 changes. For example, 600 by 800 gives Portrait,
            // with width 600 and height 800 unchanged.
            ApplyBoxLayout(Body);
        }

        public bool IsInitialized()
        {
            return Initialized;
        }

        public void SetInitialized(bool value)
        {
            Initialized = value;
        }

        public RepeatingCanvas5 GetParentCanvas()
        {
            return parentCanvas;
        }

        public void SetParentCanvas(RepeatingCanvas5 value)
        {
            parentCanvas = value;
        }

        public virtual bool IsVisible()
        {
            // Initialized overrides the stored flag; the same pattern repeats in the three getters
            // below.
            if (Initialized)
                return true;
            return isVisible;
        }

        public virtual void SetVisible(bool value)
        {
            // Unchanged values return early. Otherwise the flag is stored and ContentSize is
            // recomputed, because this flag zeroes HeaderHeight.
            if (isVisible == value)
                return;

            isVisible = value;
            RecalculateContentSize();
        }

        public virtual bool HasTopBorder()
        {
            if (Initialized)
                return true;
            return hasTopBorder;
        }

        public virtual void SetTopBorder(bool value)
        {
            if (hasTopBorder == value)
                return;

            hasTopBorder = value;
            RecalculateContentSize();
        }

        public virtual bool HasBottomBorder()
        {
            if (Initialized)
                return true;
            return hasBottomBorder;
        }

        public virtual void SetBottomBorder(bool value)
        {
            if (hasBottomBorder == value)
                return;

            hasBottomBorder = value;
            RecalculateContentSize();
        }

        public virtual bool IsFirstPageOnly()
        {
            if (Initialized)
                return true;
            return firstPageOnly;
        }

        public virtual void SetFirstPageOnly(bool value)
        {
            if (firstPageOnly == value)
                return;

            firstPageOnly = value;
            RecalculateContentSize();
        }

        /// <summary>
        /// Gets the header canvas of this page or the document's default one
        /// </summary>
        public virtual RepeatingCanvas2 Header()
        {
            if (header != null)
                return header;
            // Falls back to the document's default header, which may be null; callers such as
            // HeaderHeight check for that.
            return GetDocument().Canvases().DefaultHeader();
        }

        public virtual void SetHeader(RepeatingCanvas2 value)
        {
            // Reassigning the same canvas returns early, so the Entries lists never get this page
            // twice from this setter.
            if (header == value)
                return;

            // Detaches this page from the previous canvas before switching. Passing null only
            // detaches, after which Header() returns the document default.
            if (header != null)
                header.Entries.Remove(this);

            header = value;

            if (header != null)
            {
                header.Entries.Add(this);
                // Marks the canvas as a header and registers it in the document canvas list if
                // CanAdd allows it. ShouldDrawCanvas then skips it in document passes, because
                // this page's own header is set and is drawn by DrawCanvases instead.
                header.SetPlacement(ChangeKind.Header);

                if (GetDocument().Canvases().CanvasList().CanAdd(header))
                    GetDocument().Canvases().CanvasList().Add(header);
            }

            RecalculateContentSize();
        }

        /// <summary>
        /// Gets the footer canvas of this page or the document's default one
        /// </summary>
        public virtual RepeatingCanvas2 Footer()
        {
            if (footer != null)
                return footer;
            return GetDocument().Canvases().DefaultFooter();
        }

        public virtual void SetFooter(RepeatingCanvas2 value)
        {
            // Same detach, attach, placement and registration sequence as SetHeader, with the
            // Footer placement.
            if (footer == value)
                return;

            if (footer != null)
                footer.Entries.Remove(this);

            footer = value;

            if (footer != null)
            {
                footer.Entries.Add(this);
                footer.SetPlacement(ChangeKind.Footer);

                if (GetDocument().Canvases().CanvasList().CanAdd(footer))
                    GetDocument().Canvases().CanvasList().Add(footer);
            }

            RecalculateContentSize();
        }

        public virtual RepeatingCanvas2 Background()
        {
            if (background != null)
                return background;
            return GetDocument().Canvases().DefaultBackground();
        }

        public virtual void SetBackground(RepeatingCanvas2 value)
        {
            // Same sequence as SetHeader, with the Background placement.
            if (background == value)
                return;

            if (background != null)
                background.Entries.Remove(this);

            background = value;

            if (background != null)
            {
                background.Entries.Add(this);
                background.SetPlacement(ChangeKind.Background);

                if (GetDocument().Canvases().CanvasList().CanAdd(background))
                    GetDocument().Canvases().CanvasList().Add(background);
            }

            RecalculateContentSize();
        }

        public virtual RepeatingCanvas2 Overlay()
        {
            if (overlay != null)
                return overlay;
            return GetDocument().Canvases().DefaultOverlay();
        }

        public virtual void SetOverlay(RepeatingCanvas2 value)
        {
            // Same sequence as SetHeader, with the Overlay placement.
            if (overlay == value)
                return;

            if (overlay != null)
                overlay.Entries.Remove(this);

            overlay = value;

            if (overlay != null)
            {
                overlay.Entries.Add(this);
                overlay.SetPlacement(ChangeKind.Overlay);

                if (GetDocument().Canvases().CanvasList().CanAdd(overlay))
                    GetDocument().Canvases().CanvasList().Add(overlay);
            }

            RecalculateContentSize();
        }

        public Alignment GetPosition()
        {
            return Position2;
        }

        public void SetPosition(Alignment value)
        {
            // Only a real change reaches ApplyFitMode, which can swap the box width and height.
            if (Position2 == value)
                return;

            Position2 = value;
            ApplyFitMode(value);
        }

        public ElementList Children()
        {
            // Created lazily, so Children() never returns null unless SetChildren stored null.
            if (children == null)
                children = new ElementList();
            return children;
        }

        public void SetChildren(ElementList value)
        {
            if (children == value)
                return;

            children = value;
        }

        public ElementStyle Style()
        {
            return style;
        }

        public void SetStyle(ElementStyle value)
        {
            // An equal style returns early. Otherwise the handler moves from the old style to the
            // new one before the sizes are recomputed.
            if (!ElementStyle.NotEqual(style, value))
                return;

            style.RemoveChangedHandler(new EventHandler(OnStyleChanged));
            style = value;
            style.AddChangedHandler(new EventHandler(OnStyleChanged));
            RecalculateContentSize();
        }

        public ElementStyle GetStyle()
        {
            return Style();
        }

        public virtual ContentElement2 Contents()
        {
            return contents;
        }

        public virtual void SetContents(ContentElement2 value)
        {
            // Null is rejected because the contents are stored both in the field and as a
            // dictionary entry.
            if (value == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            if (contents == value)
                return;

            contents = value;
            // Keeps the serialized dictionary entry pointing at the same object as the field.
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), contents);
        }

        public virtual BezierDrawer Renderer()
        {
            // Created once on first use and bound to this page and its document.
            if (renderer == null)
                renderer = new RepeatingCanvasRenderer(GetDocument(), this);
            return renderer;
        }

        public ContentBase TextLayout()
        {
            // Lazily created. During ArrangeLines this field temporarily holds another layout.
            if (textLayout == null)
                textLayout = CreateTextLayout();
            return textLayout;
        }

        /// <summary>
        /// Left space: style left margin plus the left side canvas width
        /// </summary>
        public float LeftSpace()
        {
            // Uses BackgroundWidth, so the added space is zero when HasBottomBorder is true or no
            // background exists.
            return Style().Left() + BackgroundWidth();
        }

        /// <summary>
        /// Top space: style top margin plus the header height
        /// </summary>
        public float TopSpace()
        {
            return Style().Top() + HeaderHeight();
        }

        /// <summary>
        /// Right space: style right margin plus the right side canvas width
        /// </summary>
        public float RightSpace()
        {
            return Style().Right() + OverlayWidth();
        }

        /// <summary>
        /// Bottom space: style bottom margin plus the footer height
        /// </summary>
        public float BottomSpace()
        {
            return Style().Bottom() + FooterHeight();
        }

        public EntryListBase LayoutItems()
        {
            return TextLayout().Operations();
        }

        internal float HeaderHeight()
        {
            // Returns zero when no header resolves or when IsVisible() is true. The same
            // flag-to-canvas pairing appears in ShouldDrawCanvas and DrawCanvases, and all three
            // must change together.
            if (Header() == null || IsVisible())
                return 0f;
            return Header().Size().Height;
        }

        internal float FooterHeight()
        {
            // Footer space is zeroed by HasTopBorder().
            if (Footer() == null || HasTopBorder())
                return 0f;
            return Footer().Size().Height;
        }

        internal float BackgroundWidth()
        {
            // Background width is zeroed by HasBottomBorder().
            if (Background() == null || HasBottomBorder())
                return 0f;
            return Background().Size().Width;
        }

        internal float OverlayWidth()
        {
            // Overlay width is zeroed by IsFirstPageOnly().
            if (Overlay() == null || IsFirstPageOnly())
                return 0f;
            return Overlay().Size().Width;
        }

        public PdfContext GetDocument()
        {
            return document;
        }

        public void SetDocument(PdfContext value)
        {
            if (value == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

            document = value;
        }

        public bool HasMore()
        {
            return disposed;
        }

        public PageRotationKind ResolveUnit()
        {
            PageRotationKind result = PageRotationKind.None;
            IPdfObject item = GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            // Any entry other than an IntegerElement, including a missing one, yields
            // PageRotationKind.None.
            if (item is IntegerElement)
                result = (PageRotationKind)(int)((IntegerElement)item).Value();
            return result;
        }

        public void SetUnitValue(PageRotationKind value)
        {
            // Writes the enum's integer value as an IntegerElement entry.
            SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new IntegerElement((long)(int)value));
        }

        #endregion

        #region public methods

        /// <summary>
        /// Gets the page following this one, inserting or appending a new page when needed
        /// </summary>
        public ElementContent GetNextElement(bool insertNew)
        {
            ElementIterator pages = GetDocument().Pages();
            // This page's position in the document page list decides whether the next page already
            // exists.
            int index = pages.IndexOf(this);

            // With insertNew a page is always inserted directly after this one, with the same box,
            // orientation and style.
            if (insertNew)
                return GetDocument().AddPage(index + 1, BoxSize(), GetPosition(), Style()) as ElementContent;

            // On the last page a new page is appended. For example, with 3 pages and this at index
            // 2, a fourth page is created.
            if (index == pages.Count - 1)
                return GetDocument().AddPage(BoxSize(), GetPosition(), Style()) as ElementContent;

            // Otherwise the existing following page is returned.
            return GetDocument().Pages().ItemAt(index + 1) as ElementContent;
        }

        public virtual ElementCloneResult Clone3()
        {
            // Always throws; copies go through CreateCopy.
            throw new NotSupportedException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
        }

        internal RepeatingCanvas5 CreateCopy(PdfContext document, RepeatingCanvasEvent owner)
        {
            // Lays out and writes the entries on the source first, so the copied dictionary, built
            // from this one in the base constructor, already carries them.
            LayoutInternal(true);
            WriteEntries();
            WriteChildrenEntry();

            // Body, ContentSize and Position2 are assigned directly, so no SetBoxSize, orientation
            // or recalculation logic runs on the copy.
            RepeatingCanvas5 copy = new RepeatingCanvas5(document, this)
            {
                Body = this.Body,
                ContentSize = this.ContentSize,
                Position2 = this.Position2
            };
            copy.SetOwner(owner);
            // The copy gets its own ContentElement2 and ContentBase built from this page's
            // objects, plus its own event subscriptions. Its style is the default from the field
            // initializer.
            copy.SetContents(new ContentElement2(Contents()));
            copy.textLayout = new ContentBase(TextLayout(), TextLayout().Data());
            copy.AttachEventHandlers();
            return copy;
        }

        public override void WriteObject(FilteredStreamWriter writer)
        {
            if (writer == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

            // Layout must precede WriteEntries, because UpdateRenderer only adds its operation
            // when TextLayout already has content. All entries must exist before the base
            // dictionary is serialized.
            LayoutInternal(true);
            WriteEntries();
            WriteChildrenEntry();
            base.WriteObject(writer);
        }

        internal void RenderWith(FilteredStreamWriter writer)
        {
            RenderChildren(writer);
        }

        /// <summary>
        /// Recomputes the content size from the page box, the margins and the canvases
        /// </summary>
        public void RecalculateContentSize()
        {
            // Example: a 600 by 800 box with 10 on every margin, a 50 wide background and no
            // overlay gives width 600-10-10-50-0 = 530. A 40 high header and a 30 high footer give
            // height 800-10-10-40-30 = 710. Values can go negative for small boxes; nothing clamps
            // them.
            float width = BoxSize().Width - Style().Left() - Style().Right() - BackgroundWidth() - OverlayWidth();
            float height = BoxSize().Height - Style().Top() - Style().Bottom() - HeaderHeight() - FooterHeight();
            ContentSize = new SizeF(width, height);
        }

        #endregion

        #region protected methods

        protected void LayoutChildren(ElementList list, bool atStart, bool flag)
        {
            // A missing list is an error, while an empty or absent document canvas list simply
            // adds nothing.
            if (list == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

            LineList canvases = GetDocument().Canvases().CanvasList();
            if (canvases == null || canvases.Count <= 0)
                return;

            // Each pass draws into a fresh layout so its output stays separate from the page's
            // main text layout.
            ContentBase layout = CreateTextLayout();
            if (!ArrangeLines(atStart, layout, flag))
                return;

            ContentElement element = CreateContentElement(layout);
            // Nothing is added when no canvas drew. Otherwise the element goes to index 0 for the
            // start pass or to the end: with 2 items and atStart false, index 2.
            list.SetElementAt(atStart ? 0 : list.Count, element);
        }

        /// <summary>
        /// Draws the document canvases that apply to this page into the given layout
        /// </summary>
        /// <returns>true if at least one canvas was drawn</returns>
        protected bool ArrangeLines(bool atStart, ContentBase layout, bool flag)
        {
            if (layout == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

            LineList canvases = GetDocument().Canvases().CanvasList();
            bool drawn = false;
            ContentBase previousLayout = null;
            try
            {
                // TextLayout() is called first so a lazily created layout is what gets restored
                // afterwards.
                previousLayout = TextLayout();
                // While the loop runs, TextLayout() on this page returns the supplied layout, so
                // code that calls it during DrawOnPage sees it. The finally block restores the
                // original even if drawing throws.
                textLayout = layout;

                int count = canvases.Count;
                for (int i = 0; i < count; i++)
                {
                    RepeatingCanvas2 canvas = canvases.ItemAt(i);
                    if (!ShouldDrawCanvas(canvas, atStart))
                        continue;

                    // Each canvas gets a state carrying this page's index, so its PageRendering
                    // handlers can cancel drawing on this page.
                    CanvasEnumerationState state = new CanvasEnumerationState(GetDocument().Pages().IndexOf(this), canvas);
                    canvas.RaisePageRendering(state);
                    if (state.IsCanceled())
                        continue;

                    canvas.DrawOnPage(this, flag);
                    // Link areas are added only for canvases that were actually drawn.
                    AddCanvasAnnotations(canvas);
                    drawn = true;
                }
            }
            finally
            {
                textLayout = previousLayout;
            }
            return drawn;
        }

        /// <summary>
        /// Sets the page box size to match the given orientation
        /// </summary>
        protected void ApplyFitMode(Alignment position)
        {
            float width;
            float height;

            // Portrait puts the shorter side in width and the longer in height; any other
            // alignment does the reverse. For example, an 800 by 600 box set to Portrait becomes
            // 600 by 800.
            if (position == Alignment.Portrait)
            {
                width = Math.Min(BoxSize().Width, BoxSize().Height);
                height = Math.Max(BoxSize().Width, BoxSize().Height);
            }
            else
            {
                height = Math.Min(BoxSize().Width, BoxSize().Height);
                width = Math.Max(BoxSize().Width, BoxSize().Height);
            }

            // Resizes the existing box in place rather than replacing it, then recomputes
            // ContentSize.
            SetBodySize(new SizeF(width, height));
            RecalculateContentSize();
        }

        /// <summary>
        /// Sets the orientation from the proportions of the given box
        /// </summary>
        protected void ApplyBoxLayout(ElementBox box)
        {
            if (box == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

            // Equal sides count as Landscape, since only a strictly smaller width selects
            // Portrait.
            bool portrait = box.Width() < box.Height();
            SetPosition(portrait ? Alignment.Portrait : Alignment.Landscape);
        }

        protected virtual void UpdateRenderer()
        {
            // An empty layout, with no data length and no operations, gets no renderer operation.
            if (TextLayout().Length() <= 0L && TextLayout().Operations().Count <= 0)
                return;

            float left = Style().Left();
            float bottom = Style().Bottom();
            // Uses only the style margins, not the canvas extents. A 600 by 800 box with margins
            // of 10 gives the area at 10, 10 with size 580 by 780.
            float width = BoxSize().Width - Style().Left() - Style().Right();
            float height = BoxSize().Height - Style().Bottom() - Style().Top();
            PdfOperation operation = (Renderer() as RepeatingCanvasRenderer).ToPdfOperation(left, bottom, width, height);
            // Inserted at index 0 so the renderer operation runs before the layout's existing
            // operations. Each call inserts another one.
            TextLayout().Operations().Insert(0, operation);
        }

        protected virtual void RenderChild(IPdfObject child, FilteredStreamWriter writer)
        {
            if (writer == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));

            // A null child is silently skipped, which covers a missing entry passed from
            // RenderChildren.
            if (child == null)
                return;

            // Wrapped content is unwrapped so the target object itself is written.
            if (child is ContentElement)
                child = ((ContentElement)child).Target();

            writer.Context().ObjectWriter().Write(child, writer);

            // Children are disposed only when the write context asks for release after writing,
            // and only if they implement IDocumentReader.
            if (!writer.Context().ReleaseAfterWrite())
                return;

            IDocumentReader reader = child as IDocumentReader;
            if (reader != null)
                reader.Dispose();
        }

        protected ElementList CreateChildren()
        {
            // Returns null when the entry is missing or is not an ElementList.
            return GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)) as ElementList;
        }

        #endregion

        #region internal methods

        internal void LayoutInternal(bool flag)
        {
            // Runs only once per instance. Later writes and copies reuse the list already stored.
            if (childrenCreated)
                return;

            ElementList list = CreateChildren();

            // The preview wrapping applies only to a non-empty existing list: one element is
            // placed at index 0 and one appended at the end.
            if (IsPreview && list != null && list.Count > 0)
            {
                ContentBase before = new ContentBase();
                before.SetContent(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
                list.SetElementAt(0, CreateContentElement(before));

                ContentBase after = new ContentBase();
                after.SetContent(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
                list.Add(CreateContentElement(after));
            }

            if (list == null)
                list = new ElementList();

            // Order matters: the start-pass canvases go to index 0, then the main layout is
            // appended, then the end-pass canvases after it.
            LayoutChildren(list, true, flag);
            list.Add(CreateContentElement(TextLayout()));
            LayoutChildren(list, false, flag);
            Put(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), list);
            // The page's own canvases are drawn after the list is stored; document canvases with
            // these placements were skipped in the passes by ShouldDrawCanvas.
            DrawCanvases();
            childrenCreated = true;
        }

        #endregion

        #region private methods

        private void OnCanvasesChanged(object sender, EventArgs e)
        {
            // Canvas changes can alter header, footer, background or overlay sizes, so the content
            // size is recomputed.
            RecalculateContentSize();
        }

        private void OnStyleChanged(object sender, EventArgs e)
        {
            RecalculateContentSize();
        }

        private void SetOwner(IPdfObject owner)
        {
            // Stores the owner both in the field and as a wrapped dictionary entry.
            Owner = owner;
            Put(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), new ContentElement(owner));
        }

        /// <summary>
        /// Adds the link areas of the canvas lines to the document
        /// </summary>
        private void AddCanvasAnnotations(RepeatingCanvas2 canvas)
        {
            PageCanvasElement element = canvas.Element() as PageCanvasElement;
            if (element == null)
                return;

            foreach (PositionedLine line in element.Children())
            {
                // Example: canvas page location (20, 700) and line bounds (5, 10, 100, 12) give an
                // annotation area at (25, 710) sized 100 by 12.
                PointF location = canvas.ComputePageBounds(this).Location;
                RectangleF lineBounds = line.Bounds();
                PointF point = new PointF(location.X + lineBounds.X, location.Y + lineBounds.Y);
                RectangleF area = new RectangleF(point, new SizeF(lineBounds.Width, lineBounds.Height));
                document.AddAnnotation(this, area, line.Target());
            }
        }

        private ContentBase CreateTextLayout()
        {
            // Also used by LayoutChildren to get a fresh layout for each canvas pass.
            return new ContentBase();
        }

        private void AttachEventHandlers()
        {
            // The canvas handler is added without a prior remove, unlike the style handler below.
            GetDocument().Canvases().AddChangedHandler(new EventHandler(OnCanvasesChanged));
            // Remove-then-add keeps a single style subscription even when SetStyle already added
            // one during Initialize.
            Style().RemoveChangedHandler(new EventHandler(OnStyleChanged));
            Style().AddChangedHandler(new EventHandler(OnStyleChanged));
        }

        /// <summary>
        /// Draws the canvases owned by this page
        /// </summary>
        private void DrawCanvases()
        {
            // Each own canvas is drawn only when its paired flag is false, the same pairing used
            // by the size methods. Each drawn canvas then gets its link annotations.
            if (!IsVisible() && header != null)
            {
                header.DrawOnPage(this, true);
                AddCanvasAnnotations(header);
            }

            if (!HasTopBorder() && footer != null)
            {
                footer.DrawOnPage(this, true);
                AddCanvasAnnotations(footer);
            }

            if (!HasBottomBorder() && background != null)
            {
                background.DrawOnPage(this, true);
                AddCanvasAnnotations(background);
            }

            if (!IsFirstPageOnly() && overlay != null)
            {
                overlay.DrawOnPage(this, true);
                AddCanvasAnnotations(overlay);
            }
        }

        private void SetBodySize(SizeF size)
        {
            // Throws if Body is null; callers reach this through SetPosition, which runs after
            // Body exists in the normal constructors.
            Body.SetWidth(size.Width);
            Body.SetHeight(size.Height);
        }

        private void Initialize(ElementStyle initialStyle)
        {
            Position2 = Alignment.Portrait;
            contents = new ContentElement2();
            // Runs before the style is set, so this first recalculation uses the default style.
            // SetStyle below recalculates again.
            SetBoxSize(PageSizes.A4);

            if (!ContainsKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)))
            {
                TextElement name = CreateName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), name);
            }

            // The page keeps the result of Clone() rather than the caller's style object.
            if (ElementStyle.NotEqual(initialStyle, null))
                SetStyle(initialStyle.Clone() as ElementStyle);

            // Subscribes to document canvas changes and to the current style.
            AttachEventHandlers();
        }

        private void WriteChildrenEntry()
        {
            // Children are stored only when set and the key is absent or currently holds a
            // ContentElement.
            if (children != null
                && (!ContainsKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12))
                    || GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)) is ContentElement))
            {
                TextElement name = CreateName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
                SetItem(name, children);
            }

            // The count entry is added only when the document settings report at least one item.
            if (GetDocument().Settings().ItemCount() <= 0)
                return;

            IntegerElement count = new IntegerElement((long)GetDocument().Settings().ItemCount());
            Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), count);
        }

        private void WriteEntries()
        {
            if (!ContainsKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)))
            {
                // A page with no box gets an A4 one before it is stored.
                if (Body == null)
                    Body = new ElementBox(PageSizes.A4);

                TextElement boxName = CreateName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
                Add(boxName, Body);
            }

            // This block only runs in Crop mode.
            if (document.Mode() == BoxMode.Crop
                && !ContainsKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)))
            {
                TextElement cropName = CreateName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
                Add(cropName, Body);
            }

            if (!ContainsKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)))
            {
                TextElement contentsName = CreateName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
                Add(contentsName, Contents());
            }

            if (!ContainsKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)))
            {
                TextElement ownerName = CreateName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
                ContentElement ownerElement = new ContentElement(Owner);
                Add(ownerName, ownerElement);
            }

            // Runs on every call, even when no entry was added.
            UpdateRenderer();
        }

        private void RenderChildren(FilteredStreamWriter writer)
        {
            if (writer == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

            IPdfObject item = GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            ElementList list = item as ElementList;

            // A single non-list entry is rendered on its own; a missing entry reaches RenderChild
            // as null and is ignored.
            if (list == null)
            {
                RenderChild(item, writer);
                return;
            }

            for (int i = 0; i < list.Count; i++)
                RenderChild(list.ElementAt(i), writer);
        }

        /// <summary>
        /// Tells whether a document canvas is drawn on this page
        /// </summary>
        private bool ShouldDrawCanvas(RepeatingCanvas2 canvas, bool atStart)
        {
            if (canvas == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));

            // A canvas is drawn only when it is enabled for this page and its IsVisible() value
            // matches the pass. True canvases are drawn in the start pass and false ones in the
            // end pass.
            if (!canvas.IsEnabledFor(this))
                return false;

            if (canvas.IsVisible() != atStart)
                return false;

            switch (canvas.Placement())
            {
                case ChangeKind.None:
                    return true;
                case ChangeKind.Header:
                    // A header is drawn from the document list only when this page has no own
                    // header and its paired flag is false, so no header is drawn twice.
                    return !IsVisible() && header == null;
                case ChangeKind.Footer:
                    return !HasTopBorder() && footer == null;
                case ChangeKind.Background:
                    return !HasBottomBorder() && background == null;
                case ChangeKind.Overlay:
                    return !IsFirstPageOnly() && overlay == null;
                default:
                    // Unknown placements are drawn like ChangeKind.None.
                    return true;
            }
        }

        private ContentElement CreateContentElement(ContentBase layout)
        {
            if (layout == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

            ContentElement element = new ContentElement(layout);
            // Marks the element indirect, so it is written as a separate object and referenced
            // from the list.
            element.SetIndirect(true);
            return element;
        }

        #endregion
    }
}
