/*
 * Sets up and drives appearance generation for one field. RunStateMachine runs from the
 * constructor. It reads the field's type name and flag bits, sets currentState, and wires the
 * factory and handler delegates that the rest of the class calls. ProcessEntries is the generation
 * path used by BuildChildren when the field is enabled. It validates, unlinks the field from its
 * parent and registers it with the owner, unlinks widgets, and collects boxes. It then writes a
 * transformed drawing call into each target page's content and registers the appearance under a
 * fresh name in that page's resources. EmitContent stores the current phase and serializes the
 * dictionary.
 */
namespace LanriVia {
    using System;
    using System.Runtime.InteropServices;

    internal partial class RepeatingCanvasRenderer2 : FormFieldImpl, IDrawable, IDisposable, IPdfElement, IPageRenderer {

        /// <summary>
        /// Resolution order for the type name is this dictionary's entry, then the constructor's
        /// layout text, then an inherited entry. Branches compare it with decoded constants in
        /// order and the first match wins.
        /// </summary>
        private void RunStateMachine() {
            IPdfElement flagsEntry;
            IPdfElement typeEntry;
            string typeName;

            typeEntry = this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)];
            typeName = null;
            if (typeEntry != null) {
                typeName = (this.resolver.ResolveObject(typeEntry) as TextValue).Text;
            }
            else if (TextValue.NotSameValue(pageLayout, (TextValue)null)) {
                typeName = pageLayout.Text;
            }

            // The inherited lookup happens only when neither the local entry nor the layout
            // supplied a name.
            if (typeName == null && this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)] == null) {
                typeEntry = ResolveElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
                if (typeEntry != null) {
                    typeName = (this.resolver.ResolveObject(typeEntry) as TextValue).Text;
                }
            }

            flagsEntry = this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)];
            if (flagsEntry != null) {
                // The flags come from this dictionary's entry, or otherwise from the constructor
                // settings, which the constructor requires to be non-null. The long value is
                // truncated to int.
                this.flags = (int)(this.resolver.ResolveObject(flagsEntry) as LongItem).GetValue();
            }
            else {
                this.flags = (int)contentSettings.GetValue();
            }

            // These defaults cover the branches that do not set their own factories.
            contentFactory = new ContentFactory(this.ResolveValue);
            currentLayout = new ContentFactory(this.FormatValue);

            if (typeName == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)) {
                currentState = LoadStatus.Pending;
                contentChangedHandler = new ContentChangedHandler(this.AddStringValue);
                secondaryAction = new ContentChangedHandler(this.AddStringArgument);
                handlerFactory = new RenderState(this.StoreElement);
                bindings = new ElementFactory(this.RenderBlock);
            }
            else if (typeName == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)) {
                // Example: flags 0 selects Overlay with CreateOverlayContent as the appearance
                // builder, while flags 131072 selects Block.
                if ((this.flags & 131072) == 0) {
                    currentState = LoadStatus.Overlay;
                    bindings = new ElementFactory(CreateOverlayContent);
                }
                else {
                    currentState = LoadStatus.Block;
                    bindings = new ElementFactory(this.RenderBlock);
                }
                contentChangedHandler = new ContentChangedHandler(AddArguments);
                secondaryAction = new ContentChangedHandler(AddArgumentsChecked);
                handlerFactory = new RenderState(this.ValidateState);
            }
            else if (typeName == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)) {
                // The bit tests run in order, so flags 98304 (65536 + 32768) selects Initial, not
                // Loaded.
                if ((this.flags & 65536) != 0) {
                    currentState = LoadStatus.Initial;
                    contentChangedHandler = new ContentChangedHandler(ResetState);
                    secondaryAction = new ContentChangedHandler(ResetState);
                    handlerFactory = new RenderState(this.ValidateState);
                }
                else if ((this.flags & 32768) != 0) {
                    currentState = LoadStatus.Loaded;
                    contentChangedHandler = new ContentChangedHandler(BindObject);
                    secondaryAction = new ContentChangedHandler(BindObjectAlt);
                    handlerFactory = new RenderState(this.RemoveValue);
                }
                else if (this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)] != null
                    && this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)] != null) {
                    currentState = LoadStatus.Loaded;
                    contentChangedHandler = new ContentChangedHandler(BindObject);
                    secondaryAction = new ContentChangedHandler(BindObjectAlt);
                    handlerFactory = new RenderState(this.RemoveValue);
                }
                else {
                    currentState = LoadStatus.Partial;
                    contentChangedHandler = new ContentChangedHandler(SendConvertedTwice);
                    secondaryAction = new ContentChangedHandler(SendConverted);
                    handlerFactory = new RenderState(this.ValidateState);
                }
                // Every sub-branch of this type shares BuildElement as its appearance builder.
                bindings = new ElementFactory(this.BuildElement);
            }
            else if (typeName == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)) {
                currentState = LoadStatus.Unsupported;
                contentChangedHandler = new ContentChangedHandler(ThrowNotImplemented);
                contentFactory = new ContentFactory(this.ResolveValue);
                secondaryAction = new ContentChangedHandler(ThrowNotImplemented);
                currentLayout = new ContentFactory(this.FormatValue);
                handlerFactory = new RenderState(this.ValidateState);
                bindings = new ElementFactory(this.BuildElement);
            }
            else if (this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)] != null) {
                currentState = LoadStatus.Reloaded;
                contentChangedHandler = new ContentChangedHandler(this.ResetState2);
                contentFactory = new ContentFactory(this.GetDefaultValue);
                secondaryAction = new ContentChangedHandler(this.ResetState2);
                currentLayout = new ContentFactory(this.GetDefaultValue);
                bindings = new ElementFactory(this.BuildElement);
            }
            else {
                // The message embeds typeName, which may be null here.
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18) + typeName + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            }

            // Runs after every branch, so any state except Loaded becomes Reloaded when this entry
            // exists. bindings and handlerFactory keep the values set by the branch.
            if (Status != LoadStatus.Loaded && this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)] != null) {
                currentState = LoadStatus.Reloaded;
                contentChangedHandler = new ContentChangedHandler(this.ResetState2);
                contentFactory = new ContentFactory(this.GetDefaultValue);
                secondaryAction = new ContentChangedHandler(this.ResetState2);
                currentLayout = new ContentFactory(this.GetDefaultValue);
            }
        }

        /// <summary>
        /// A missing stored phase reads as Loading, so a phase entry is written unless the stored
        /// or inherited value maps to Idle. Serialization always follows.
        /// </summary>
        private void EmitContent(PdfStreamWriter writer) {
            if (CurrentPhase != LoadPhase.Idle) {
                this.dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), new LongItem((long)CurrentPhase));
            }
            this.dataStore.Serialize(writer);
        }

        private void ProcessEntries() {
            // Fails hard rather than producing partial output.
            if (!this.ValidateItems()) {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            // Unlinking and owner registration come before box collection, so the owner already
            // lists this renderer while the pages are being modified.
            PageWrapper wrapper = new PageWrapper(this.dataStore);
            this.RegisterHandler(wrapper);
            this.RenderChildren(wrapper);

            PageBox[] boxes = this.CollectBoxes();
            if (boxes == null) {
                return;
            }

            for (int num = 0; num < boxes.Length; num++) {
                PageBox box = boxes[num];
                // Each box's owner is resolved to its page dictionary, and the owner supplies that
                // page's content buffer to append to.
                PdfDictionary page = this.resolver.ResolveObject(box.Owner) as PdfDictionary;
                ContentBuffer buffer = this.owner.ResolveNode(page);
                string text = this.WriteTransform(buffer, box);
                this.AddPageEntry(page, text, box);
            }
        }

        /// <summary>
        /// Translate to the box origin, then scale placement over clip size. Example: bounds 200×50
        /// at (100,200) with clip 100×25 gives scale 2, 2. Float division makes a zero clip width
        /// yield Infinity rather than throw.
        /// </summary>
        private string WriteTransform(ContentBuffer buffer, PageBox box) {
            string id;
            TransformMatrix matrix = new TransformMatrix();
            matrix.Translate(box.Bounds.X, box.Bounds.Y);
            matrix.Scale(box.Bounds.Width / box.ClipBounds.Width, box.Bounds.Height / box.ClipBounds.Height);
            buffer.Write(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            buffer.Write(matrix.ToString() + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            buffer.Write(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            // The same fresh name is returned so AddPageEntry registers the appearance under
            // exactly the name written into the content.
            id = this.CreateUniqueId();
            buffer.Write(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1) + id + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            buffer.Write(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            buffer.Write(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            return id;
        }

        // adds the appearance to the page's form resources under the name the content just used
        private void AddPageEntry(PdfDictionary page, string name, PageBox box) {
            PdfDictionary resources;
            PdfDictionary forms;
            // Creates the resources dictionary and its inner dictionary when absent. An inner
            // entry that is a PageWrapper is registered with the resolver and then replaced by a
            // new empty dictionary.
            IPdfElement entry = page[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)];
            if (entry != null) {
                resources = this.resolver.ResolveObject(entry) as PdfDictionary;
            }
            else {
                resources = new PdfDictionary();
                page.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), resources);
            }
            entry = resources[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)];
            if (entry is PageWrapper) {
                this.resolver.AddPageObject(entry);
            }
            if (entry != null && !(entry is PageWrapper)) {
                forms = this.resolver.ResolveObject(entry) as PdfDictionary;
            }
            else {
                forms = new PdfDictionary();
                resources.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), forms);
            }
            forms.SetElementByName(name, box.Source);
            // The page is registered as changed so the new resource entry is written out.
            this.resolver.AddPageObject(page);
        }

        private string CreateUniqueId() {
            // Default Guid formatting gives 32 hex digits in five hyphen-separated groups, so
            // names never repeat within the page.
            System.Guid guid = System.Guid.NewGuid();
            return guid.ToString();
        }

        /// <summary>
        /// In the Loaded status every child must hold the entry. Otherwise this dictionary must
        /// hold it. In either case the entry must also exist here, or the owner must accept
        /// registration.
        /// </summary>
        private bool ValidateItems() {
            bool result = true;

            bool previous = result;
            bool registered;
            if (this.dataStore.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10))) {
                registered = true;
            }
            else {
                registered = this.TryRegisterRenderer();
            }
            result = previous & registered;

            if (Status == LoadStatus.Loaded) {
                if (LoadItems != null) {
                    int count = LoadItems.Count;
                    for (int num = 0; num < count; num++) {
                        // The non-short-circuit &= keeps checking every child even after one
                        // fails.
                        result &= (this.items.GetItem(num) as FilterNode).ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
                    }
                }
            }
            else {
                result &= this.dataStore.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            return result;
        }

        private bool TryRegisterRenderer() {
            return this.owner.MatchesItem(new PageWrapper(this));
        }

        /// <summary>
        /// If this dictionary names a parent, this renderer's wrapper is removed from the parent's
        /// list when present and the parent is marked changed. The renderer is then always added to
        /// the owner's element list.
        /// </summary>
        private void RegisterHandler(PageWrapper wrapper) {
            if (this.dataStore.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16))) {
                IPdfElement element = this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)];
                PdfDictionary parent = this.resolver.ResolveObject(element) as PdfDictionary;
                element = parent[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)];
                ElementList children = this.resolver.ResolveObject(element) as ElementList;
                if (children.ContainsElement(wrapper)) {
                    children.RemoveElement(wrapper);
                }
                this.resolver.AddPageObject(parent);
            }
            this.owner.ElementList().Add(this);
        }
    }
}
