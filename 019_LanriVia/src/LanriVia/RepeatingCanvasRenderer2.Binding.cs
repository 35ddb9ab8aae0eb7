/*
 * Wraps a PDF field dictionary so it can be read and written as a form field. The constructor
 * stores the writer as the object resolver and the dictionary as the data store, then runs
 * RunStateMachine, which picks the value factories and change handlers used here. Content and
 * Source read a cached value or a normalized factory result. On set they trigger the one-time
 * owner emission, store the value, call the chosen handler, and mirror the text into an XML node
 * found through the owner's cache. Lookup properties read entries from the data store and fall
 * back to the constructor defaults, and ResolveElement walks up the parent chain for inherited
 * entries.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer2 : FormFieldImpl, IDrawable, IDisposable, IPdfElement, IPageRenderer
    {
        private RectangleF bounds = RectangleF.Empty;
        /// <summary>
        /// Idle means "not set here": the CurrentPhase getter treats Idle as a signal to look the
        /// phase up in the dictionaries instead.
        /// </summary>
        private LoadPhase currentPhase = LoadPhase.Idle;
        private bool isEnabled = true;

        /// <summary>
        /// Only layout and renderSettings may be null; each other argument throws a plain Exception
        /// when null.
        /// </summary>
        public RepeatingCanvasRenderer2(PdfPageTree pageTree, PdfWriter writer, PdfDictionary container, TextValue layout, LongItem settings, PdfString renderSettings)
        {
            if (pageTree == null) throw new Exception("Error. Invalid document layout");
            if (writer == null) throw new Exception("Error. Invalid PDF document");
            if (container == null) throw new Exception("Error. Invalid element container");
            if (settings == null) throw new Exception("Error. Invalid header footer web");

            // These fields must be assigned before RunStateMachine, because it reads pageLayout as
            // a fallback type name and contentSettings as the fallback flags.
            this.contentSettings = settings;
            this.pageLayout = layout;
            this.defaultSettings = renderSettings;

            // resolver and dataStore must also be set before RunStateMachine. owner is assigned
            // only after it, so the state machine must not touch owner.
            this.resolver = writer;
            this.dataStore = container;
            RunStateMachine();

            this.owner = pageTree;
        }

        /// <summary>
        /// Lookup order is the local field if not Idle, then this dictionary's entry, then an
        /// inherited entry via ResolveElement, and finally Loading when nothing is found. A stored
        /// number is cast straight to LoadPhase.
        /// </summary>
        public LoadPhase CurrentPhase
        {
            get
            {
                if (this.currentPhase != LoadPhase.Idle)
                {
                    return this.currentPhase;
                }

                LongItem phaseItem = this.resolver.ResolveObject(this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)]) as LongItem;
                if (phaseItem == null)
                {
                    phaseItem = this.ResolveElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)) as LongItem;
                }
                if (phaseItem == null)
                {
                    return LoadPhase.Loading;
                }
                return (LoadPhase)phaseItem.GetValue();
            }
        }

        /// <summary>
        /// Output goes through EmitContent, which may write the phase entry before serializing the
        /// whole data store.
        /// </summary>
        public void Bind(PdfStreamWriter writer)
        {
            this.EmitContent(writer);
        }

        /// <summary>
        /// Always marks the renderer dirty first. An enabled renderer generates its appearances
        /// through ProcessEntries and stops there. Otherwise nothing more happens until HasStarted
        /// is true.
        /// </summary>
        public void BuildChildren(ElementWalker walker)
        {
            this.isDirty = true;

            if (this.IsEnabled)
            {
                ProcessEntries();
                return;
            }

            if (!this.HasStarted)
            {
                return;
            }

            // This encoding change is made only when the owner has an XML cache, the same
            // condition under which Content and Source mirror values into XML.
            if (this.owner.Cache() != null)
            {
                (this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)] as PdfString).SetEncoding(PdfString.TextEncoding.Unicode);
            }

            if (this.Status != LoadStatus.Loaded)
            {
                return;
            }

            // SetItem replaces each child in place, so the count captured here stays valid. Each
            // child is registered with the walker first and then swapped for a PageWrapper around
            // it.
            int itemCount = LoadItems.Count;
            for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
            {
                FilterNode node = LoadItems.GetItem(itemIndex) as FilterNode;
                walker.RegisterElement((IPdfElement)node);
                LoadItems.SetItem(itemIndex, (IPdfElement)new PageWrapper(node));
            }
        }

        public LoadStatus Status
        {
            get
            {
                return this.currentState;
            }
        }

        /// <summary>
        /// The getter returns a cached value as stored. Only factory results go through
        /// NormalizeValue, which turns a PdfString or TextValue into text, or into a bool under
        /// status ᜂ.
        /// </summary>
        public object Content
        {
            get
            {
                if (this.cachedValue == null)
                {
                    return this.NormalizeValue(this.contentFactory.Invoke());
                }
                return this.cachedValue;
            }
            set
            {
                if (value == null)
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
                }
                // Both sides are typed object, so this is a reference check: an equal string or
                // boxed number in a new instance still goes through the full update.
                if (this.cachedValue == value)
                {
                    return;
                }

                // Dispose2 emits this renderer to the owner only the first time any setter or
                // SetDirty runs. Later calls skip straight to storing the value.
                this.Dispose2();
                this.cachedValue = value;
                // This delegate is chosen by RunStateMachine according to the field type and
                // flags, so what a set does to the PDF depends on currentState.
                this.contentChangedHandler.Invoke(value);

                if (this.owner.Cache() == null)
                {
                    return;
                }

                // When the pattern does not match or lacks a named group, Value is an empty
                // string. The node name then falls back to the whole FooterText and the index to
                // 0.
                Match match = new Regex("♛").Match(this.FooterText);
                string nodeName = match.Groups["♛"].Value;
                string nodeIndexText = match.Groups["✙"].Value;
                if (nodeName == string.Empty)
                {
                    nodeName = this.FooterText;
                }

                XmlNodeList nodes = this.owner.Cache().NodeFinder[nodeName];
                int nodeIndex;
                if (nodeIndexText == string.Empty)
                {
                    nodeIndex = 0;
                }
                else
                {
                    // Throws FormatException for non-digit text and OverflowException for values
                    // outside the int range.
                    nodeIndex = Int32.Parse(nodeIndexText, System.Globalization.CultureInfo.InvariantCulture);
                }

                // The XmlNodeList indexer returns null for an out-of-range index, so for example
                // index 3 on a two-node list makes the owner's NodeFinder add a new element.
                XmlNode node = nodes[nodeIndex];
                if (node == null)
                {
                    node = this.owner.Cache().NodeFinder.AddElement(nodeName);
                }
                // The value's ToString text becomes the node content, so a bool true is written as
                // "True".
                node.InnerText = value.ToString();
            }
        }

        /// <summary>
        /// Source mirrors Content but uses the currentLayout factory and the secondaryAction
        /// handler. It writes to the same XML node, so whichever of the two was set last is what
        /// the XML holds.
        /// </summary>
        public object Source
        {
            get
            {
                if (this.cachedSource == null)
                {
                    return this.NormalizeValue(this.currentLayout.Invoke());
                }
                return this.cachedSource;
            }
            set
            {
                if (value == null)
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
                }
                if (this.cachedSource == value)
                {
                    return;
                }

                this.Dispose2();
                this.cachedSource = value;
                this.secondaryAction.Invoke(value);

                if (this.owner.Cache() == null)
                {
                    return;
                }

                Match match = new Regex("♛").Match(this.FooterText);
                string nodeName = match.Groups["♛"].Value;
                string nodeIndexText = match.Groups["✙"].Value;
                if (nodeName == string.Empty)
                {
                    nodeName = this.FooterText;
                }

                XmlNodeList nodes = this.owner.Cache().NodeFinder[nodeName];
                int nodeIndex;
                if (nodeIndexText == string.Empty)
                {
                    nodeIndex = 0;
                }
                else
                {
                    nodeIndex = Int32.Parse(nodeIndexText, System.Globalization.CultureInfo.InvariantCulture);
                }

                XmlNode node = nodes[nodeIndex];
                if (node == null)
                {
                    node = this.owner.Cache().NodeFinder.AddElement(nodeName);
                }
                node.InnerText = value.ToString();
            }
        }

        /// <summary>
        /// The explicit interface members below are plain pass-throughs to differently named
        /// properties. For example, IsAbsolute reads and writes IsEnabled, which is what
        /// BuildChildren tests before calling ProcessEntries.
        /// </summary>
        object FormFieldImpl.Value
        {
            get { return this.Content; }
            set { this.Content = value; }
        }

        object FormFieldImpl.DefaultValue
        {
            get { return this.Source; }
            set { this.Source = value; }
        }

        string FormFieldImpl.FieldName
        {
            get { return this.FooterText; }
            set { this.FooterText = value; }
        }

        System.Drawing.RectangleF FormFieldImpl.Bounds
        {
            get { return this.PageBounds; }
            set { this.PageBounds = value; }
        }

        ElementStyle FormFieldImpl.Style
        {
            get { return this.Owner; }
            set { this.Owner = value; }
        }

        bool FormFieldImpl.IsVisible
        {
            get { return this.IsBusy; }
            set { this.IsBusy = value; }
        }

        bool FormFieldImpl.IsPrintable
        {
            get { return this.IsSuspended; }
            set { this.IsSuspended = value; }
        }

        bool FormFieldImpl.IsAbsolute
        {
            get { return this.IsEnabled; }
            set { this.IsEnabled = value; }
        }

        string FormFieldImpl.AppearanceText
        {
            get { return this.HeaderText; }
            set { this.HeaderText = value; }
        }

        CanvasHolder FormFieldImpl.Settings
        {
            get { return this.Template; }
            set { this.Template = value; }
        }

        CanvasContext FormFieldImpl.Context
        {
            get { return this.ResolvePageInfo; }
        }

        /// <summary>
        /// Always false, whatever the dictionary holds.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The dirty argument is not read. The call only triggers the one-time owner emission.
        /// </summary>
        public void SetDirty(bool dirty)
        {
            this.Dispose2();
        }

        // disposes the managed objects
        public void Dispose()
        {
            // After this, every dictionary lookup and resolve in the class dereferences null, so
            // no other member may be called on a disposed instance.
            this.resolver = null;
            this.dataStore = null;
        }

        /// <summary>
        /// Starts at the parent of this dictionary, not this dictionary itself. It climbs until a
        /// parent has a value for the key or no further parent resolves. Example: field → A (no
        /// key) → B (key present) returns B's resolved value.
        /// </summary>
        private IPdfElement ResolveElement(string key)
        {
            IPdfElement result = null;
            PdfDictionary dictionary = this.dataStore;
            while (dictionary != null && result == null)
            {
                IPdfElement parentEntry = dictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)];
                dictionary = this.resolver.ResolveObject(parentEntry) as PdfDictionary;
                if (dictionary != null)
                {
                    result = this.resolver.ResolveObject(dictionary[key]);
                }
            }
            return result;
        }

        /// <summary>
        /// A present entry overwrites the cached pageLayout field as a side effect. If it resolves
        /// to something other than TextValue, the field becomes null.
        /// </summary>
        internal TextValue PageLayout
        {
            get
            {
                IPdfElement entry = this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)];
                if (entry != null)
                {
                    this.pageLayout = this.resolver.ResolveObject(entry) as TextValue;
                }
                return this.pageLayout;
            }
        }

        /// <summary>
        /// Reads the same entry key as PageLayout but casts the result to LongItem. That gives null
        /// for any other type, and the constructor settings only when the entry is absent.
        /// </summary>
        internal LongItem DefaultPage
        {
            get
            {
                IPdfElement entry = this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)];
                if (entry == null)
                {
                    return this.contentSettings;
                }
                return this.resolver.ResolveObject(entry) as LongItem;
            }
        }

        /// <summary>
        /// CreateOverlayContent calls SetText on this result, so in the overlay state it must not
        /// be null.
        /// </summary>
        internal PdfString RenderSettings
        {
            get
            {
                IPdfElement entry = this.dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)];
                if (entry == null)
                {
                    return this.defaultSettings;
                }
                return this.resolver.ResolveObject(entry) as PdfString;
            }
        }
    }
}
