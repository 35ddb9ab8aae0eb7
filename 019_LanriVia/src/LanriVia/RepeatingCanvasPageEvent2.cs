using System;

namespace LanriVia
{
    internal class RepeatingCanvasPageEvent2 : PdfDictionary, IPageEventHandler
    {
        private bool repeatOnFirstPage;
        private bool repeatOnLastPage;
        private bool repeatOnOddPages;
        private bool repeatOnEvenPages;
        private bool repeatOnAllPages;
        private bool repeatOnSinglePage;
        private FullScreenExitAction pageMode;
        private PagePosition pagePosition;
        private int pageIndex;
        private ColorSpaceKind canvas;
        private RepeatingCanvasHandler handler;
        private PdfWriter writer;

        public ColorSpaceKind Canvas
        {
            get
            {
                return canvas;
            }
            set
            {
                if (canvas != value)
                {
                    canvas = value;
                }
                if (writer != null)
                {
                    writer.AddPageObject(this);
                }
            }
        }

        public bool RepeatOnFirstPage
        {
            get
            {
                return repeatOnFirstPage;
            }
            set
            {
                if (repeatOnFirstPage != value)
                {
                    repeatOnFirstPage = value;
                }
                if (writer != null)
                {
                    writer.AddPageObject(this);
                }
            }
        }

        public int PageIndex
        {
            get
            {
                return pageIndex;
            }
            set
            {
                if (pageIndex != value)
                {
                    pageIndex = value;
                }
                if (writer != null)
                {
                    writer.AddPageObject(this);
                }
            }
        }

        public bool RepeatOnLastPage
        {
            get
            {
                return repeatOnLastPage;
            }
            set
            {
                if (repeatOnLastPage != value)
                {
                    repeatOnLastPage = value;
                }
                if (writer != null)
                {
                    writer.AddPageObject(this);
                }
            }
        }

        public bool RepeatOnOddPages
        {
            get
            {
                return repeatOnOddPages;
            }
            set
            {
                if (repeatOnOddPages != value)
                {
                    repeatOnOddPages = value;
                }
                if (writer != null)
                {
                    writer.AddPageObject(this);
                }
            }
        }

        public bool RepeatOnEvenPages
        {
            get
            {
                return repeatOnEvenPages;
            }
            set
            {
                if (repeatOnEvenPages != value)
                {
                    repeatOnEvenPages = value;
                }
                if (writer != null)
                {
                    writer.AddPageObject(this);
                }
            }
        }

        public bool RepeatOnAllPages
        {
            get
            {
                return repeatOnAllPages;
            }
            set
            {
                if (repeatOnAllPages != value)
                {
                    repeatOnAllPages = value;
                }
                if (writer != null)
                {
                    writer.AddPageObject(this);
                }
            }
        }

        public bool RepeatOnSinglePage
        {
            get
            {
                return repeatOnSinglePage;
            }
            set
            {
                if (repeatOnSinglePage != value)
                {
                    repeatOnSinglePage = value;
                }
                if (writer != null)
                {
                    writer.AddPageObject(this);
                }
            }
        }

        public FullScreenExitAction PageMode
        {
            get
            {
                return pageMode;
            }
            set
            {
                if (pageMode != value)
                {
                    pageMode = value;
                }
                if (writer != null)
                {
                    writer.AddPageObject(this);
                }
            }
        }

        public PagePosition PagePosition
        {
            get
            {
                return pagePosition;
            }
            set
            {
                if (pagePosition != value)
                {
                    pagePosition = value;
                }
                if (writer != null)
                {
                    writer.AddPageObject(this);
                }
            }
        }

        public PageMode Page
        {
            get
            {
                return handler.Mode;
            }
            set
            {
                handler.Mode = value;
                if (writer != null)
                {
                    writer.AddPageObject(handler);
                }
            }
        }

        public PageContent PageContent
        {
            get
            {
                return handler.Layout;
            }
            set
            {
                handler.Layout = value;
                if (writer != null)
                {
                    writer.AddPageObject(handler);
                }
            }
        }

        public RepeatingCanvasPageEvent2(RepeatingCanvasHandler handler)
        {
            if (handler == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }
            this.handler = handler;
            Attach(handler);
        }

        public RepeatingCanvasPageEvent2(RepeatingCanvasHandler handler, PdfDictionary dictionary, PdfWriter writer)
            : base(dictionary)
        {
            if (handler == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
            if (writer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
            this.handler = handler;
            this.writer = writer;
            LoadEntries();
        }

        public override void Serialize(PdfStreamWriter stream)
        {
            if (stream == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }
            UpdateEntries();
            base.Serialize(stream);
        }

        private void UpdateEntries()
        {
            WriteRepeatOnFirstPage();
            WriteRepeatOnLastPage();
            WriteRepeatOnOddPages();
            WriteRepeatOnEvenPages();
            WriteRepeatOnAllPages();
            WriteRepeatOnSinglePage();
            WritePageMode();
            WritePagePosition();
        }

        private void WriteRepeatOnFirstPage()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            BooleanItem item = new BooleanItem(RepeatOnFirstPage);
            SetElement(key, item);
        }

        private void WriteRepeatOnLastPage()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            BooleanItem item = new BooleanItem(RepeatOnLastPage);
            SetElement(key, item);
        }

        private void WriteRepeatOnEvenPages()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            BooleanItem item = new BooleanItem(RepeatOnEvenPages);
            SetElement(key, item);
        }

        private void WriteRepeatOnOddPages()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            BooleanItem item = new BooleanItem(RepeatOnOddPages);
            SetElement(key, item);
        }

        private void WriteRepeatOnAllPages()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            BooleanItem item = new BooleanItem(RepeatOnAllPages);
            SetElement(key, item);
        }

        private void WriteRepeatOnSinglePage()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            BooleanItem item = new BooleanItem(RepeatOnSinglePage);
            SetElement(key, item);
        }

        private void WritePageMode()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            FullScreenExitAction mode = PageMode;
            TextValue value = MakeKey(mode.ToString());
            SetElement(key, value);
        }

        private void WritePagePosition()
        {
            if (PagePosition == PagePosition.Default)
            {
                return;
            }
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            TextValue value = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            SetElement(key, value);
        }

        public void Attach(RepeatingCanvasHandler target)
        {
            if (target != null)
            {
                PageWrapper wrapper = new PageWrapper(this);
                target.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), wrapper);
            }
        }

        private void LoadEntries()
        {
            repeatOnFirstPage = ReadBoolean(this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)]);
            repeatOnLastPage = ReadBoolean(this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)]);
            repeatOnOddPages = ReadBoolean(this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)]);
            repeatOnEvenPages = ReadBoolean(this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)]);
            repeatOnAllPages = ReadBoolean(this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)]);
            repeatOnSinglePage = ReadBoolean(this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)]);
            pageMode = ReadPageMode(this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)]);
            pagePosition = ReadPagePosition(this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)]);
        }

        private bool ReadBoolean(IPdfElement element)
        {
            BooleanItem item = writer.ResolveObject(element) as BooleanItem;

            if (item == null)
            {
                return false;
            }
            return item.Value;
        }

        private FullScreenExitAction ReadPageMode(IPdfElement element)
        {
            FullScreenExitAction result = FullScreenExitAction.UseNone;
            TextValue value = writer.ResolveObject(element) as TextValue;

            if (!TextValue.NotSameValue(value, null))
            {
                return result;
            }

            string text = value.Text;

            if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14))
            {
                result = FullScreenExitAction.UseNone;
            }
            else if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14))
            {
                result = FullScreenExitAction.UseOutlines;
            }
            else if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14))
            {
                result = FullScreenExitAction.UseThumbs;
            }
            else if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14))
            {
                result = FullScreenExitAction.UseOC;
            }
            else
            {
                result = FullScreenExitAction.UseNone;
            }
            return result;
        }

        private PagePosition ReadPagePosition(IPdfElement element)
        {
            PagePosition result = PagePosition.Default;
            TextValue value = writer.ResolveObject(element) as TextValue;

            if (!TextValue.NotSameValue(value, null))
            {
                return result;
            }

            string text = value.Text;

            if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6))
            {
                result = PagePosition.Default;
            }
            else if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6))
            {
                result = PagePosition.Alternate;
            }
            else
            {
                result = PagePosition.Default;
            }
            return result;
        }
    }
}
