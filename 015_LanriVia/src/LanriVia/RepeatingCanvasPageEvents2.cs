namespace LanriVia
{
    using System;

    internal class RepeatingCanvasPageEvents2 : PageEventBase
    {
        private PageModeCode pageMode;
        private PageLayoutCode pageLayout;
        private PageEventBase outlineEvent;
        private PageEventBase attachmentEvent;
        private PdfCanvas canvas;
        private XmlLayoutElement thumbnails;

        public RepeatingCanvasPageEvents2(PdfCanvas canvas)
        {
            if (canvas == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("+ー㇃㙑獝", 5));
            }
            this.canvas = canvas;
            this.InitializeType();
            this.pageLayout = PageLayoutCode.OneColumn;
        }

        public RepeatingCanvasPageEvents2(PdfCanvas canvas, PageEventBase source) : base(source)
        {
            if (canvas == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("+ーఁ螜䌬", 5));
            }
            this.canvas = canvas;
            this.LoadEntries();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PdfCanvas GetCanvas()
        {
            return this.canvas;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PageModeCode GetPageMode()
        {
            return this.pageMode;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetPageMode(PageModeCode value)
        {
            this.pageMode = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PageLayoutCode GetPageLayout()
        {
            return this.pageLayout;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetPageLayout(PageLayoutCode value)
        {
            this.pageLayout = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PageEventBase GetOutlineEvent()
        {
            if (this.outlineEvent == null)
            {
                this.outlineEvent = new PageEventBase();
                this.canvas.AddObject(this.outlineEvent);
            }
            return this.outlineEvent;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PageEventBase GetAttachmentEvent()
        {
            if (this.attachmentEvent == null)
            {
                this.attachmentEvent = new PageEventBase();
                this.canvas.AddObject(this.attachmentEvent);
            }
            return this.attachmentEvent;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal XmlLayoutElement GetThumbnails()
        {
            return this.thumbnails;
        }

        public override void OnStartPage(IVisitor visitor)
        {
            if (visitor == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }
            this.WriteViewerEntries();
            this.WriteOutlineEntries();
            base.OnStartPage(visitor);
        }

        private void InitializeType()
        {
            if (!this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)))
            {
                ContentTemplate typeName = this.CreateName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
                this.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), typeName);
            }
        }

        private void LoadEntries()
        {
            bool resolve = this.canvas == null || !this.canvas.IsDeferred();

            IElement item = this.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            if (item != null)
            {
                item = this.canvas.ResolveReference(item, resolve);
                if (!(item is ContentTemplate))
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
                }
                this.SetPageMode(this.ParsePageMode(item as ContentTemplate));
            }

            item = this.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            if (item != null)
            {
                item = this.canvas.ResolveReference(item, resolve);
                if (!(item is ContentTemplate))
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
                }
                this.SetPageLayout(this.ParsePageLayout(item as ContentTemplate));
            }

            item = this.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            if (item != null)
            {
                item = this.canvas.ResolveReference(item, resolve);
                if (!(item is PageEventBase))
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
                }
                this.outlineEvent = item as PageEventBase;
            }

            item = this.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            if (item != null)
            {
                item = this.canvas.ResolveReference(item, resolve);
                if (!(item is PageEventBase))
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
                }
                this.attachmentEvent = item as PageEventBase;
            }

            item = this.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            if (item != null)
            {
                item = this.canvas.ResolveReference(item, resolve);
                if (!(item is PdfResource))
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
                }
                this.thumbnails = new XmlLayoutElement(item as PdfResource);
                this.canvas.GetObjectTable().Replace(item, this.thumbnails);
            }
        }

        private PageLayoutCode ParsePageLayout(ContentTemplate name)
        {
            string value = name.GetName();
            if (value == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15))
            {
                return PageLayoutCode.OneColumn;
            }
            if (value == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15))
            {
                return PageLayoutCode.SinglePage;
            }
            if (value == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15))
            {
                return PageLayoutCode.TwoColumnLeft;
            }
            if (value == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15))
            {
                return PageLayoutCode.TwoColumnRight;
            }
            return PageLayoutCode.OneColumn;
        }

        private PageModeCode ParsePageMode(ContentTemplate name)
        {
            string value = name.GetName();
            if (value == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1))
            {
                return PageModeCode.FullScreen;
            }
            if (value == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1))
            {
                return PageModeCode.UseNone;
            }
            if (value == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1))
            {
                return PageModeCode.UseOC;
            }
            if (value == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1))
            {
                return PageModeCode.UseOutlines;
            }
            if (value == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1))
            {
                return PageModeCode.UseThumbs;
            }
            if (value == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1))
            {
                return PageModeCode.UseAttachments;
            }
            return PageModeCode.UseNone;
        }

        private void WriteViewerEntries()
        {
            ContentTemplate modeName = this.CreateName(EnumHelper.ToName(this.GetPageMode()));
            this.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), modeName);
            ContentTemplate layoutName = this.CreateName(EnumHelper.ToName(this.GetPageLayout()));
            this.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), layoutName);
        }

        private void WriteOutlineEntries()
        {
            if (this.outlineEvent != null && !this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)))
            {
                ArrayElement outlineArray = new ArrayElement(this.outlineEvent);
                this.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), outlineArray);
            }
            if (this.canvas.GetDocument().GetOutlines() != null)
            {
                this.AddOutlines();
            }
        }

        private void AddOutlines()
        {
            if (this.canvas.GetDocument().GetOutlines() != null)
            {
                ContentTemplate key = this.CreateName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
                this.Add(key, this.canvas.GetDocument().GetOutlines() as PdfOutlineContainer);
            }
        }
    }
}
