/*
 * Builds a page node from a page dictionary. The constructor resolves a nested element list,
 * flattens its leaf entries into RepeatingCanvasHandler2 children with an explicit-stack walk, and
 * optionally prepares page content and an XmlTemplate. It also hands OnPageWrite to the context.
 * That callback first runs any child IPageWriter that is not yet initialized and then WriteNode,
 * which chooses its work from the disposed and modified flags. Dispose sets both flags, and every
 * read of Elements sets modified, so nearly any use of the node before writing makes WriteNode
 * take a changed-state branch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// Page builder whose children come from LoadHandlers and whose output is produced inside the
    /// OnPageWrite callback rather than by direct calls.
    /// </summary>
    internal class RepeatingCanvasNode : PageBuilder
    {
        private PdfWriter writer;
        /// <summary>
        /// Set by Dispose and by every Elements read; WriteNode acts on it only when disposed is
        /// false.
        /// </summary>
        private bool modified;
        /// <summary>
        /// Set only by Dispose and checked before modified in WriteNode.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Cache for the Content property, built on first read; it is separate from pageContent,
        /// which the constructor sets.
        /// </summary>
        private ContentElement2 content;
        /// <summary>
        /// Maps each dictionary to the ContentBase made for it, so the indexer appends a reference
        /// to a dictionary's content list only once; created on first indexer use.
        /// </summary>
        private Hashtable streams;
        /// <summary>
        /// Stays null unless the constructor finds its entry in the page dictionary; WriteNode and
        /// AttachElement skip template work while it is null.
        /// </summary>
        private XmlTemplate template;
        /// <summary>
        /// Keyed by int positions 0 to count-1 as LoadHandlers fills it; the constructor reads them
        /// back in that order.
        /// </summary>
        private Hashtable handlers = new Hashtable();

        /// <summary>
        /// Returns the cached stream for a dictionary, or creates one, queues the dictionary and
        /// the stream on the writer, and appends a ContentElement pointing at the new stream to the
        /// dictionary's content list.
        /// </summary>
        internal ContentBase this[PdfDictionary dictionary]
        {
            get
            {
                if (this.streams == null)
                {
                    this.streams = new Hashtable();
                }
                ContentBase stream = this.streams[dictionary] as ContentBase;
                if (stream != null)
                {
                    return stream;
                }
                this.writer.QueueObject(dictionary);
                stream = new ContentBase();
                this.streams[dictionary] = stream;
                this.writer.QueueObject(stream);
                IPdfObject contents = dictionary.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 13));
                ElementList list;
                // A ContentElement entry is resolved first: a list is used as it is, a single
                // stream is replaced in the dictionary by a new list holding the original
                // reference so the new stream can be added beside it, and anything else throws.
                if (contents is ContentElement)
                {
                    IPdfObject resolved = this.writer.WriteObject(contents);
                    if (resolved is ElementList)
                    {
                        list = resolved as ElementList;
                    }
                    else if (resolved is ContentBase)
                    {
                        list = new ElementList();
                        // The unresolved reference goes into the list, not the resolved stream, so
                        // the existing content object stays referenced the same way.
                        list.Add(contents);
                        dictionary.jp(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 13), list);
                    }
                    else
                    {
                        throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 13));
                    }
                }
                else
                {
                    list = this.writer.WriteObject(contents) as ElementList;
                }
                list.Add(new ContentElement(stream));
                return stream;
            }
        }

        internal XmlTemplate ContentWriter
        {
            get
            {
                return this.template;
            }
        }

        public RepeatingCanvasNode(PdfContext context, PdfWriter writer, PdfDictionary dictionary) : base(context, context.mr())
        {
            if (writer == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 15));
            }
            if (dictionary == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 15));
            }
            this.pageDictionary = dictionary;
            this.writer = writer;
            // Resolves the list that LoadHandlers walks.
            IPdfObject entry = dictionary.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 15));
            ElementList list = writer.WriteObject(entry) as ElementList;
            this.AddElementEntries();
            int count = this.LoadHandlers(list);
            // base.Elements skips the overriding getter, so adding the handlers here does not run
            // AddRepeatEntry or set modified.
            for (int i = 0; i < count; i++)
            {
                RepeatingCanvasHandler2 handler = this.handlers[i] as RepeatingCanvasHandler2;
                (base.Elements as global::ElementList).ᜎ(handler);
            }
            // pageContent is created and linked to its resources only when this entry resolves to
            // a PdfDictionary; otherwise it is not assigned here.
            PdfDictionary resources = writer.WriteObject(this.pageDictionary.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 15))) as PdfDictionary;
            if (resources != null)
            {
                this.pageContent = new ContentElement2(resources, writer);
                writer.LinkObjects(resources, this.pageContent);
            }
            // OnPageWrite, passed here, is the only route in this class to WriteNode.
            this.RegisterVisitor(context);
            if (this.pageDictionary.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 15)) != null)
            {
                this.template = new XmlTemplate(this.writer, this.pageDictionary.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 15)));
            }
        }

        /// <summary>
        /// Wraps each child that is not already a ContentElement and returns true at the first one
        /// for which ContentElement.ᜄ holds against the reference; no children gives false. Reading
        /// this.Elements also runs AddRepeatEntry on every call.
        /// </summary>
        internal bool ContainsReference(ContentElement reference)
        {
            foreach (IPdfObject item in (this.Elements as global::ElementList).ᜎ())
            {
                ContentElement element;
                if (item is ContentElement)
                {
                    element = item as ContentElement;
                }
                else
                {
                    element = new ContentElement(item);
                }
                if (ContentElement.ᜄ(element, reference))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing unless the element is already a child of this node; then it goes to the
        /// document and, when a template exists, its selector's ᜄ is called.
        /// </summary>
        internal void AttachElement(RepeatingCanvasHandler2 element)
        {
            if (!this.ContainsReference(new ContentElement(element)))
            {
                return;
            }
            this.Document().mg(element);
            if (this.ContentWriter != null)
            {
                this.ContentWriter.Selector().ᜄ();
            }
        }

        /// <summary>
        /// Built from a page dictionary entry on first read and reused afterwards; resources is
        /// null when that entry does not resolve to a PdfDictionary.
        /// </summary>
        public override ContentElement2 Content
        {
            get
            {
                if (this.content == null)
                {
                    PdfDictionary resources = this.writer.WriteObject(this.pageDictionary.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 2))) as PdfDictionary;
                    this.content = new ContentElement2(resources);
                }
                return this.content;
            }
        }

        protected override void Initialize()
        {
        }

        /// <summary>
        /// Enables every child and then sets both flags; since WriteNode checks disposed first, the
        /// modified-only branch no longer runs after this. Each Elements read in the loop runs
        /// AddRepeatEntry again.
        /// </summary>
        public override void Dispose()
        {
            int count = this.Elements.Count;
            for (int i = 0; i < count; i++)
            {
                this.Elements.ᨓ(i).IsEnabled = true;
            }
            this.disposed = true;
            this.modified = true;
        }

        /// <summary>
        /// Every read stores the repeat entry in the page dictionary and sets modified before
        /// returning the base children; code that must not mark the node changed reads
        /// base.Elements instead.
        /// </summary>
        public override ChildCollection Elements
        {
            get
            {
                this.AddRepeatEntry();
                return base.Elements;
            }
        }

        internal void RegisterVisitor(PdfContext context)
        {
            context.mf(new ElementCallback(this.OnPageWrite));
        }

        /// <summary>
        /// Walks the nested list depth first. Items whose handler mode is not RenderMode.ᜇ are
        /// leaves, stored at the next integer key and linked to their dictionary; other items are
        /// branches whose own list is entered with the FindPage, FindEntry and FindRenderer values
        /// as inherited settings. Example: [A, B[C, D], E] with B a branch stores A, C, D, E at
        /// keys 0 to 3 and returns 4; B is not stored.
        /// </summary>
        private int LoadHandlers(ElementList list)
        {
            Stack frames = new Stack();
            int count = 0;
            bool running = true;
            TraversalFrame frame = new TraversalFrame(list, 0);
            // The root frame starts with no filter, length 0 and an empty name; the name is
            // replaced by the resolved value when this entry exists.
            IPdfObject name = this.pageDictionary.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 6));
            if (name != null)
            {
                frame.Name = this.writer.WriteObject(name) as PdfString;
            }
            while (running)
            {
                if (frame.Dictionary != null && frame.Index < frame.Dictionary.Count)
                {
                    IPdfObject item = frame.Dictionary.ElementAt(frame.Index);
                    PdfDictionary dictionary = this.writer.WriteObject(item) as PdfDictionary;
                    RepeatingCanvasHandler2 handler = new RepeatingCanvasHandler2(this, this.writer, dictionary, frame.Filter, frame.Length, frame.Name);
                    if (handler.GetMode() != RenderMode.ᜇ)
                    {
                        this.handlers[count++] = handler;
                        this.writer.LinkObjects(dictionary, handler);
                        frame.Index++;
                        continue;
                    }
                    // Index advances before Push because TraversalFrame is a struct: the stack
                    // holds a copy, so a later increment would not reach it and the branch would
                    // be visited again after the pop.
                    frame.Index++;
                    frames.Push(frame);
                    frame = new TraversalFrame(handler.LoadElements(), 0, handler.FindPage(), handler.FindEntry(), handler.FindRenderer());
                }
                // Reached when the current frame is used up or right after a descent; a used-up
                // root ends the loop, a used-up nested frame gives way to its parent, which
                // resumes after the branch.
                if (frames.Count == 0)
                {
                    running = false;
                }
                else if (frame.Dictionary.Count == frame.Index)
                {
                    frame = (TraversalFrame)frames.Pop();
                }
            }
            return count;
        }

        /// <summary>
        /// Runs child page writers last to first, skipping ones already initialized, then writes
        /// this node; a sender that is not a PdfContext is passed on as null.
        /// </summary>
        private void OnPageWrite(object sender, ActionEventArgs e)
        {
            for (int i = base.Elements.Count - 1; i >= 0; i--)
            {
                IPageWriter pageWriter = base.Elements.ᨓ(i) as IPageWriter;
                if (pageWriter != null && !pageWriter.IsInitialized)
                {
                    pageWriter.WritePages(sender as PdfContext);
                }
            }
            this.WriteNode(sender as PdfContext);
        }

        private void WriteNode(PdfContext context)
        {
            RepeatingCanvasHandler resources = context.mr();
            // Disposed has priority: the resources object goes through ju, is registered with the
            // document and passed to mt().baj, and bal runs only when mt().ᜐ returns true for the
            // page dictionary.
            if (this.disposed)
            {
                resources.ju(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 9));
                this.RegisterDictionary((PdfDictionary)resources);
                context.mt().baj(resources);
                if (context.mt().ᜐ(this.pageDictionary))
                {
                    context.mt().bal(this.pageDictionary);
                }
            }
            else if (this.modified)
            {
                // With only modified set, context.mg receives the page dictionary when the
                // resources entry is a ContentElement, and the resources object otherwise.
                if (resources.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 9)) is ContentElement)
                {
                    context.mg(this.pageDictionary);
                }
                else
                {
                    context.mg(resources);
                }
            }
            // Template output follows whichever branch ran above, but only when a template exists
            // and its selector's ᜂ returns true.
            if (this.ContentWriter == null)
            {
                return;
            }
            if (!this.ContentWriter.Selector().ᜂ())
            {
                return;
            }
            // A root element takes the document value and ends the method; only without one is the
            // named stream needed, and its absence throws.
            if (this.ContentWriter.RootElement() != null)
            {
                this.ContentWriter.RootElement().wc(this.ContentWriter.Document().Value);
                return;
            }
            if (this.ContentWriter.ᜀ(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 9)) == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 9));
            }
            ContentBase stream = this.ContentWriter.ᜀ(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 9));
            // The selector text is encoded as UTF-8 before it reaches the stream, and the stream
            // is then passed to context.mg.
            stream.wc(Encoding.UTF8.GetBytes(this.ContentWriter.Selector().ᜁ()));
            context.mg(stream);
        }

        /// <summary>
        /// Used only by the disposed branch of WriteNode.
        /// </summary>
        private void RegisterDictionary(PdfDictionary dictionary)
        {
            this.Document().mg(dictionary);
        }

        /// <summary>
        /// Stores a new RepeatingCanvas(true) under the same key on each call and sets modified; it
        /// runs on every Elements read.
        /// </summary>
        private void AddRepeatEntry()
        {
            this.pageDictionary.jp(RepeatingCanvasInPdfPageEventParams.DecodeString("ankivnmra", 17), new RepeatingCanvas(true));
            this.modified = true;
        }

        /// <summary>
        /// One level of the LoadHandlers walk: the list, the next index in it, and the filter,
        /// length and name given to each handler created at that level.
        /// </summary>
        private struct TraversalFrame
        {
            public ElementList Dictionary;
            public int Index;
            public TextElement Filter;
            public IntegerElement Length;
            public PdfString Name;

            public TraversalFrame(ElementList dictionary, int index, TextElement filter, IntegerElement length, PdfString name)
            {
                this.Dictionary = dictionary;
                this.Index = index;
                this.Filter = filter;
                this.Length = length;
                this.Name = name;
            }

            /// <summary>
            /// Root-level defaults: no filter, length 0 and an empty name.
            /// </summary>
            public TraversalFrame(ElementList dictionary, int index) : this(dictionary, index, null, new IntegerElement(0L), new PdfString(string.Empty))
            {
            }
        }
    }
}
