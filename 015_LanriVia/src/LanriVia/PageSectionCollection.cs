using System;

namespace LanriVia
{
    internal class PageSectionCollection : PageEventBase
    {
        private PageEventBase _evenPages;
        private PageEventBase _oddPages;
        private PageEventBase _allPages;
        private PageEventBase _lastPage;
        private RepeatingCanvasPlacer _sectionWrapper;
        private ResourceList _resources;

        public PageSectionCollection()
        {
            _resources = new ResourceList();
            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 7), _resources);
        }

        internal PageSectionCollection(PageEventBase source) : base(source)
        {
            IElement item;

            item = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 18));
            _oddPages = Dereference(item) as PageEventBase;

            item = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 18));
            _evenPages = Dereference(item) as PageEventBase;

            item = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 18));
            _allPages = Dereference(item) as PageEventBase;

            item = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 18));
            if (item != null)
            {
                _resources = new ResourceList(Dereference(item) as ElementList);
            }

            item = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 18));
            if (item != null)
            {
                _sectionWrapper = new RepeatingCanvasPlacer(Dereference(item) as PageEventBase);
            }

            item = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 18));
            _lastPage = Dereference(item) as PageEventBase;
        }

        internal PageSectionCollection(PageEventBase source, IObjectResolver resolver) : base(source)
        {
            IElement item;
            ElementList list;

            Serialize(resolver);

            item = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 9));
            _oddPages = resolver.Resolve(item) as PageEventBase;

            item = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 9));
            _evenPages = resolver.Resolve(item) as PageEventBase;

            item = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 9));
            _allPages = resolver.Resolve(item) as PageEventBase;

            item = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 9));
            if (item != null)
            {
                list = resolver.Resolve(item) as ElementList;
                if (list != null)
                {
                    _resources = new ResourceList(list);
                }
            }

            item = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 9));
            if (item != null)
            {
                _sectionWrapper = new RepeatingCanvasPlacer(resolver.Resolve(item) as PageEventBase);
            }

            item = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 9));
            _lastPage = resolver.Resolve(item) as PageEventBase;
        }

        public PageSectionCollection(PageSectionCollection other) : base(other)
        {
            if (other == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 4));
            }

            if (other._evenPages != null)
            {
                _evenPages = new PageEventBase(other._evenPages);
                SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 4), _evenPages);
            }

            if (other._oddPages != null)
            {
                _oddPages = new PageEventBase(other._oddPages);
                SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 4), _oddPages);
            }

            if (other._allPages != null)
            {
                _allPages = new PageEventBase(other._allPages);
                SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 4), _allPages);
            }

            if (other._lastPage != null)
            {
                _lastPage = new PageEventBase(other._lastPage);
                SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 4), _lastPage);
            }

            if (other._sectionWrapper != null)
            {
                _sectionWrapper = new RepeatingCanvasPlacer((PageEventBase)other._sectionWrapper);
                SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 4), _sectionWrapper);
            }

            if (other._resources != null)
            {
                _resources = new ResourceList((ElementList)other._resources);
                SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 4), _resources);
            }
        }

        public void SetSectionWrapper(RepeatingCanvasPlacer sectionWrapper)
        {
            if (_sectionWrapper == sectionWrapper)
            {
                return;
            }

            AddEntries(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 2), sectionWrapper);
            _sectionWrapper = sectionWrapper;
        }

        protected internal PageEventBase GetEvenPages()
        {
            if (_evenPages == null)
            {
                _evenPages = new PageEventBase();
                if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 1)))
                {
                    ContentTemplate key = CreateKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 1));
                    Add(key, _evenPages);
                }
            }

            return _evenPages;
        }

        protected internal PageEventBase GetOddPages()
        {
            if (_oddPages == null)
            {
                _oddPages = new PageEventBase();
                if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 8)))
                {
                    ContentTemplate key = CreateKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 8));
                    Add(key, _oddPages);
                }
            }

            return _oddPages;
        }

        protected internal PageEventBase GetAllPages()
        {
            if (_allPages == null)
            {
                _allPages = new PageEventBase();
                if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 5)))
                {
                    ContentTemplate key = CreateKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 5));
                    Add(key, _allPages);
                }
            }

            return _allPages;
        }

        protected internal PageEventBase GetLastPage()
        {
            if (_lastPage == null)
            {
                EnsureLastPage();
            }

            return _lastPage;
        }

        public bool AddFromSource(ContainerElement source)
        {
            if (source == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 18));
            }

            if (GetEvenPages().ContainsKey(source.GetResourceName()))
            {
                return false;
            }

            ArrayElement entry = new ArrayElement(source.GetContentObject());
            GetEvenPages().Add(source.GetResourceName(), entry);
            return true;
        }

        public bool AddTextEntry(ContentElement element)
        {
            if (element == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 2));
            }

            string name = element.GetResourceName();
            if (GetOddPages().ContainsKey(name))
            {
                return false;
            }

            ArrayElement entry = new ArrayElement(element.GetContentObject());
            GetOddPages().Add(name, entry);
            return true;
        }

        public bool AddContentEntry(IContentSource source)
        {
            if (source == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 0));
            }

            if (GetAllPages().ContainsKey(source.GetResourceName()))
            {
                return false;
            }

            ArrayElement entry = new ArrayElement(source);
            GetAllPages().Add(source.GetResourceName(), entry);
            return true;
        }

        public bool AddStreamEntry(IPdfElement element)
        {
            if (element == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 18));
            }

            if (GetEvenPages().ContainsKey(element.GetResourceName()))
            {
                return false;
            }

            ArrayElement entry = new ArrayElement(element);
            GetEvenPages().Add(element.GetResourceName(), entry);
            return true;
        }

        public bool TryAddLinked(PdfCanvas canvas, ISectionWriter writer)
        {
            if (writer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 7));
            }

            if (writer.GetResourceName() == null)
            {
                writer.SetResourceName(canvas.CreateResourceName());
            }

            if (GetLastPage().ContainsKey(writer.GetResourceName()))
            {
                return false;
            }

            ArrayElement entry = new ArrayElement(writer);
            GetLastPage().Add(writer.GetResourceName(), entry);
            return true;
        }

        internal void LoadSections(IObjectResolver resolver)
        {
            LoadItem(GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 6)), resolver);
            LoadItem(GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 6)), resolver);
            LoadItem(GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 6)), resolver);
            LoadItem(GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 6)), resolver);
            LoadItem(GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 6)), resolver);
        }

        protected void AddEntries(string name, PageEventBase section)
        {
            if (name == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 16));
            }

            if (name.Length == 0)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 16));
            }

            if (section == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 16));
            }

            if (!ContainsKey(name))
            {
                ContentTemplate key = CreateKey(name);
                Add(key, section);
                return;
            }

            PageEventBase existing = GetItem(name) as PageEventBase;
            foreach (KeyValueEntry entry in section)
            {
                existing.Put(entry.GetKey(), entry.GetValue());
            }
        }

        private void EnsureLastPage()
        {
            if (ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 4)))
            {
                return;
            }

            _lastPage = new PageEventBase();
            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.GetString("", 4), _lastPage);
        }

        private IElement Dereference(IElement item)
        {
            ArrayElement reference = item as ArrayElement;
            if (reference != null)
            {
                item = reference.GetTarget();
            }

            return item;
        }

        private void LoadItem(IElement item, IObjectResolver resolver)
        {
            ArrayElement reference = item as ArrayElement;
            if (reference != null)
            {
                resolver.Load(reference.GetTarget());
            }

            NameElement name = item as NameElement;
            if (name != null)
            {
                resolver.Load(resolver.Resolve(name));
            }
        }
    }
}
