/*
 * Keeps a page layout as an XML document that is stored as the bytes of a content stream, together
 * with a navigator that organises named page nodes into a tree. A layout built from a handler
 * wraps itself and registers under a name in that handler. A layout copied from another stream
 * parses that stream's bytes back into XML. Before each write, Serialize refreshes the dictionary
 * entries and replaces the stream bytes with the current XML. PageNavigator keeps its own
 * name/element pairs or a list of child navigators, finds its first and last names from them, and
 * writes these into its dictionary before base serialization.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

namespace LanriVia
{
    // page layout kept as xml data in a content stream
    class SerializedPageLayout : ContentBuffer
    {
        /// <summary>
        /// The builder holds the layout between construction and serialization, and SaveDocument
        /// writes its XML out on every Serialize.
        /// </summary>
        PageXmlBuilder document;

        #region properties
        public PageXmlBuilder Document
        {
            get
            {
                return document;
            }
        }

        #endregion

        // Constructors

        public SerializedPageLayout(RepeatingCanvasHandler handler)
        {

            // verify parameters
            if( handler == null )
                throw new Exception("Missing required constructor parameters.");

            // create the xml builder from the handler canvas
            this.document = new PageXmlBuilder(handler.Canvas);

            // init objects
            InitObjects(handler);

            // set the dictionary entries
            InitEntries();
        }

        // constructor to create class from deep copy into a new document
        internal SerializedPageLayout(ContentBuffer source) : base((PdfDictionary)source, source.ToBytes())
        {

            // complete deep copy
            this.ProcessItems();

            // ProcessItems has already run, so the bytes loaded here are the copied stream data.
            System.Xml.XmlDocument layoutData = new System.Xml.XmlDocument();
            System.IO.MemoryStream memStream = new MemoryStream(this.ToBytes());
            try
            {
                // Any load failure, such as non-XML or empty data, leaves an empty builder instead
                // of aborting the copy.
                layoutData.Load(memStream);
                document = new PageXmlBuilder(layoutData);
            }
            catch
            {
                document = new PageXmlBuilder();
            }

        }

        #region methods

        public override void Serialize(PdfStreamWriter writer)
        {
            // verify parameters
            if( writer == null )
                throw new Exception("Missing required constructor parameters.");

            // refresh entries and stream data
            InitEntries();
            // The XML must be saved before base.Serialize, so that the written bytes match the
            // builder's current state.
            SaveDocument();
            SetSplittable(false);

            // serialize
            base.Serialize(writer);

        }

        #endregion

        #region private

        // register this layout with the handler
        void InitObjects(RepeatingCanvasHandler handler)
        {
            if( handler != null )
            {
                // The wrapper lets the handler's dictionary refer to this stream under the name
                // from entry 1.
                PageWrapper wrapper = new PageWrapper(this);

                // registering field
                handler.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), wrapper);
            }
        }

        // write the xml document into the stream data
        void SaveDocument()
        {
            XmlDocument xmlDocument = Document.Document();
            using (MemoryStream memStream = new MemoryStream())
            {
                xmlDocument.Save(memStream);
                // The stream is rewound after Save, because reading from the end position would
                // copy zero bytes.
                memStream.Position = 0L;
                byte[] data = new byte[memStream.Length];
                memStream.Read(data, 0, data.Length);
                SetBytes(data);
            }
        }

        /// <summary>
        /// The entries are rebuilt on every Serialize, so a copied layout also gets them before it
        /// is written.
        /// </summary>
        void InitEntries()
        {
            TextValue key;
            TextValue value;

            key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            value = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            SetElement(key, value);

            key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            value = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            SetElement(key, value);
        }

        #endregion

    }

    // tree of named page nodes
    class PageNavigator : PdfDictionary
    {
        /// <summary>
        /// When set, boundary names come from this node's own pageNodes. When clear, the search
        /// descends into the kids and UpdateEntries writes a first/last pair.
        /// </summary>
        bool isEnabled;
        /// <summary>
        /// Items are expected to be PageWrappers whose Inner is a child PageNavigator.
        /// </summary>
        ElementList kids;
        /// <summary>
        /// Names and wrapped elements alternate: even indexes hold names and odd indexes hold
        /// wrappers.
        /// </summary>
        ElementList pageNodes;

        #region properties

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                if (isEnabled != value)
                    isEnabled = value;
            }
        }

        public ElementList PageNodes
        {
            get
            {
                // The list is created lazily on first access, so reading PageNodes never returns
                // null.
                if (pageNodes == null)
                    pageNodes = new ElementList();
                return pageNodes;
            }
        }

        public PdfString FirstNode
        {
            get
            {
                return FindBoundaryNode(true);
            }
        }

        public PdfString LastNode
        {
            get
            {
                return FindBoundaryNode(false);
            }
        }

        #endregion

        // Constructors

        public PageNavigator()
        {
        }

        #region methods

        // add a node with its element
        public void AddNode(PdfString name, IPdfElement element)
        {
            // verify parameters
            if (name == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            if (element == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));

            // The name must go in before its wrapper to keep the name/element pairing that
            // FindBoundaryNode indexes by.
            PageNodes.AddElement(name);
            PageWrapper wrapper = new PageWrapper(element);
            PageNodes.AddElement(wrapper);
        }

        // add a node by name with its element
        public void AddNamedNode(string name, IPdfElement element)
        {
            // verify parameters
            if (name == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            if (element == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

            // The string is wrapped and AddNode is called, so AddNode checks its arguments again.
            PdfString nodeName = new PdfString(name);
            AddNode(nodeName, element);
        }

        public override void Serialize(PdfStreamWriter writer)
        {
            // verify parameters
            if (writer == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

            // The entries are updated first, so the written dictionary reflects the current lists.
            UpdateEntries();
            base.Serialize(writer);
        }

        #endregion

        #region private

        // find the first or the last node name in the tree
        PdfString FindBoundaryNode(bool first)
        {
            PdfString node = null;

            // A count above 1 means at least one full pair. First and last follow insertion order,
            // so with three pairs (six items) the last name is at index 4.
            if (IsEnabled && pageNodes != null && pageNodes.Count > 1)
            {
                if (first)
                    node = pageNodes.GetItem(0) as PdfString;
                else
                    node = pageNodes.GetItem(pageNodes.Count - 2) as PdfString;
                return node;
            }

            // An enabled node without a pair returns null instead of searching children.
            if (IsEnabled)
                return node;

            // A disabled node descends into its first or last kid recursively, and the result is
            // null when the kid's Inner is not a PageNavigator.
            if (kids == null || kids.Count <= 0)
                return node;

            PageWrapper wrapper;
            if (first)
                wrapper = kids.GetItem(0) as PageWrapper;
            else
                wrapper = kids.GetItem(kids.Count - 1) as PageWrapper;

            PageNavigator child = wrapper.Inner as PageNavigator;
            if (child == null)
                return node;

            return child.FindBoundaryNode(first);
        }

        void UpdateEntries()
        {
            // The kids list is written when it exists; otherwise PageNodes is written, and it is
            // created if needed.
            if (kids != null)
                SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), kids);
            else
                SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), PageNodes);

            if (!IsEnabled)
            {
                // A disabled node writes a two-item list with the first and last names found
                // through its descendants.
                ElementList limits = new ElementList();
                limits.AddElement(FirstNode);
                limits.AddElement(LastNode);
                SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), limits);
            }
        }

        #endregion
    }
}
