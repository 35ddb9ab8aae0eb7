using System;
using DradaVexPdf;

namespace LanriVia
{
    internal class RepeatingElement : PdfDictionary
    {
        private PageCollection pages;
        private RepeatingCanvasHandler handler;

        public ElementList Elements()
        {
            return CollectPages(pages);
        }

        public int ItemCount()
        {
            return pages.Count;
        }

        public RepeatingElement(PageCollection pages, RepeatingCanvasHandler handler)
        {
            this.pages = pages;
            this.handler = handler;

            Initialize();
        }

        public RepeatingElement(PdfDictionary source, PageCollection pages, RepeatingCanvasHandler handler) : base(source)
        {
            this.pages = pages;
            this.handler = handler;

            Initialize();
        }


        public override void Serialize(PdfStreamWriter writer)
        {
            if (writer == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            WriteEntries();

            base.Serialize(writer);
        }


        #region Private methods

        private ElementList CollectPages(ItemSource source)
        {
            ElementList params_l;
            int n;
            int size;
            PageWrapper shape;

            if (source == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }

            n = 0;
            size = source.Count;
            params_l = new ElementList();
            while (n < size)
            {
                shape = new PageWrapper(source[n] as RepeatingCanvas6);
                params_l.AddElement(shape);
                n++;
            }

            return params_l;

        }

        private void Initialize()
        {
            RegisterWith(handler);

            if (!ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)))
            {
                TextValue key = MakeKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), key);
            }
        }

        private void WriteEntries()
        {
            this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), Elements());

            var _num = new LongItem((long)ItemCount());
            this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), _num);
        }
        


        internal void RegisterWith(RepeatingCanvasHandler target)
        {
            PageWrapper _shape;

            if (target == null)
            {
                return;
            }

            _shape = new PageWrapper(this);
            target.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), _shape);
        }
        #endregion
    }
}
