using DradaVexPdf;
using LanriVia;
using System;
using System.Collections;
using System.Text;

namespace LanriVia
{
    [System.Reflection.DefaultMember("Item")]
    internal class PdfPageTree : ElementFactory
    {
        private PdfWriter pdfWriter;
        private bool modified;
        private bool rendered;
        private PdfPageDictionary pageDictionary;
        private Hashtable contentBuffers;
        private PageXmlLoader xmlLoader;

        private Hashtable renderers = new Hashtable();

        public PdfPageTree(ElementWalker walker, PdfWriter writer, PdfDictionary dictionary) : base(walker, walker.Content())
        {
            IPdfElement kids;
            ElementList list;
            PdfDictionary resources;
            int index, count;
            RepeatingCanvasRenderer2 renderer;
            int seed = 4;
            if (writer == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", seed));
            }
            if (dictionary == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", seed));
            }
            this.ElementMap = dictionary;
            pdfWriter = writer;
            kids = dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", seed)];
            list = writer.ResolveObject(kids) as ElementList;
            UpdateElements();
            index = 0;
            count = BuildRenderers(list);
            while (index < count)
            {
                renderer = this.renderers[index] as RepeatingCanvasRenderer2;
                (base.ElementList() as NamedElementCollection).AddItem(renderer);
                index++;
            }
            resources = writer.ResolveObject(this.ElementMap[RepeatingCanvasInPdfPageEventParams.DecodeString("", seed)]) as PdfDictionary;
            if (resources != null)
            {
                this.ContentSection2 = new PdfPageDictionary(resources, writer);
                writer.MapReference(resources, this.ContentSection2);
            }
            this.RegisterCallback(walker);
            if (this.ElementMap[RepeatingCanvasInPdfPageEventParams.DecodeString("", seed)] != null)
            {
                this.xmlLoader = new PageXmlLoader(pdfWriter, this.ElementMap[RepeatingCanvasInPdfPageEventParams.DecodeString("", seed)]);
            }
        }

        internal ContentBuffer ResolveNode(PdfDictionary page)
        {
            ContentBuffer buffer;
            IPdfElement contents;
            ElementList list;
            IPdfElement resolved;
            int seed = 5;
            if (this.contentBuffers == null)
            {
                this.contentBuffers = new Hashtable();
            }
            buffer = this.contentBuffers[page] as ContentBuffer;
            if (buffer != null)
            {
                return buffer;
            }
            pdfWriter.AddPageObject(page);
            buffer = new ContentBuffer();
            this.contentBuffers[page] = buffer;
            pdfWriter.AddPageObject(buffer);
            contents = page[RepeatingCanvasInPdfPageEventParams.DecodeString("", seed)];
            if (contents is PageWrapper)
            {
                resolved = pdfWriter.ResolveObject(contents);
                if ((resolved as ElementList) != null)
                {
                    list = resolved as ElementList;
                }
                else if (resolved is ContentBuffer)
                {
                    list = new ElementList();
                    list.AddElement(contents);
                    page.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", seed), list);
                }
                else
                {
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", seed));
                }
            }
            else
            {
                list = pdfWriter.ResolveObject(contents) as ElementList;
            }
            list.AddElement(new PageWrapper(buffer));
            return buffer;
        }

        internal PageXmlLoader Cache()
        {
            return this.xmlLoader;
        }

        internal bool MatchesItem(PageWrapper item)
        {
            IPdfElement element;
            PageWrapper wrapper;
            IEnumerator enumerator = (ElementList() as NamedElementCollection).GetTree().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    element = (IPdfElement)enumerator.Current;
                    if (element is PageWrapper)
                    {
                        wrapper = element as PageWrapper;
                    }
                    else
                    {
                        wrapper = new PageWrapper(element);
                    }
                    if (wrapper == item)
                    {
                        return true;
                    }
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                {
                    (enumerator as IDisposable).Dispose();
                }
            }
            return false;
        }

        internal void Emit(RepeatingCanvasRenderer2 renderer)
        {
            if (!this.MatchesItem(new PageWrapper(renderer)))
            {
                return;
            }
            this.Document().RegisterElement(renderer);
            if (this.Cache() == null)
            {
                return;
            }
            this.Cache().NodeFinder.MarkModified();
        }

        public override PdfPageDictionary GetPageDictionary()
        {
            PdfDictionary dictionary;
            int seed = 6;
            if (this.pageDictionary == null)
            {
                dictionary = pdfWriter.ResolveObject(this.ElementMap[RepeatingCanvasInPdfPageEventParams.DecodeString("", seed)]) as PdfDictionary;
                this.pageDictionary = new PdfPageDictionary(dictionary);
            }
            return this.pageDictionary;
        }

        protected override void InitializeElements()
        {
        }

        public override void Render()
        {
            int index = 0;
            int count = ElementList().Count;
            while (index < count)
            {
                (ElementList().GetElementAt(index) as FormFieldImpl).IsAbsolute = true;
                index++;
            }
            rendered = true;
            modified = true;
        }

        public override IElementCollection ElementList()
        {
            this.MarkModified();
            return base.ElementList();
        }

        internal void RegisterCallback(ElementWalker walker)
        {
            walker.AddPageEnd(new LinkCollection(OnPageEnd));
        }

        private int BuildRenderers(ElementList kids)
        {
            PdfDictionary dictionary;
            RepeatingCanvasRenderer2 renderer;
            Stack stack = new Stack();
            int result = 0;
            bool running = true;
            Frame frame = new Frame(kids, 0);
            IPdfElement element = this.ElementMap[RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)];
            if (element != null)
            {
                frame.Info = pdfWriter.ResolveObject(element) as PdfString;
            }
            while (running)
            {
                if (frame.Node != null && frame.Index < frame.Node.Count)
                {
                    element = frame.Node.GetItem(frame.Index);
                    dictionary = pdfWriter.ResolveObject(element) as PdfDictionary;
                    renderer = new RepeatingCanvasRenderer2(this, pdfWriter, dictionary, frame.Owner, frame.Kind, frame.Info);
                    if (renderer.Status != LoadStatus.ᜇ)
                    {
                        this.renderers[result++] = renderer;
                        pdfWriter.MapReference(dictionary, renderer);
                        frame.Index++;
                        continue;
                    }
                    frame.Index++;
                    stack.Push(frame);
                    frame = new Frame(renderer.LoadItems, 0, renderer.PageLayout, renderer.DefaultPage, renderer.RenderSettings);
                }
                if (stack.Count != 0)
                {
                    if (frame.Node.Count == frame.Index)
                    {
                        frame = (Frame)stack.Pop();
                    }
                }
                else
                {
                    running = false;
                }
            }
            return result;
        }

        private void OnPageEnd(object sender, PageEventArgs args)
        {
            IPageRenderer renderer;
            int index = base.ElementList().Count - 1;
            while (index >= 0)
            {
                renderer = base.ElementList().GetElementAt(index) as IPageRenderer;
                if (renderer != null && !renderer.IsReady)
                {
                    renderer.BuildChildren(sender as ElementWalker);
                }
                index--;
            }
            this.FinishPage(sender as ElementWalker);
        }

        private void FinishPage(ElementWalker walker)
        {
            RepeatingCanvasHandler content = walker.Content();
            ContentBuffer buffer;
            int seed = 12;
            if (rendered)
            {
                content.RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", seed));
                this.AttachToDocument(content);
                walker.Renderer().Add2(content);
                if (walker.Renderer().Contains(this.ElementMap))
                {
                    walker.Renderer().Remove(this.ElementMap);
                }
            }
            else if (modified)
            {
                if (content[RepeatingCanvasInPdfPageEventParams.DecodeString("", seed)] is PageWrapper)
                {
                    walker.RegisterElement(this.ElementMap);
                }
                else
                {
                    walker.RegisterElement(content);
                }
            }
            if (this.Cache() == null)
            {
                return;
            }
            if (!this.Cache().NodeFinder.Modified)
            {
                return;
            }
            if (this.Cache().Content != null)
            {
                this.Cache().Content.ReplaceContent(this.Cache().Document.OuterXml);
                return;
            }
            if (this.Cache()[RepeatingCanvasInPdfPageEventParams.DecodeString("", seed)] == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", seed));
            }
            buffer = this.Cache()[RepeatingCanvasInPdfPageEventParams.DecodeString("", seed)];
            buffer.ReplaceContent(Encoding.UTF8.GetBytes(this.Cache().NodeFinder.DataXml));
            walker.RegisterElement(buffer);
        }

        private void AttachToDocument(PdfDictionary dictionary)
        {
            this.Document().RegisterElement(dictionary);
        }

        private void MarkModified()
        {
            int seed = 18;
            this.ElementMap.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", seed), new BooleanItem(true));
            modified = true;
        }

        private struct Frame
        {
            public ElementList Node;
            public int Index;
            public TextValue Owner;
            public LongItem Kind;
            public PdfString Info;

            public Frame(ElementList node, int index, TextValue owner, LongItem kind, PdfString info)
            {
                this.Node = node;
                this.Index = index;
                this.Owner = owner;
                this.Kind = kind;
                this.Info = info;
            }

            public Frame(ElementList node, int index) : this(node, index, null, new LongItem(0L), new PdfString(string.Empty))
            {
            }
        }
    }
}
