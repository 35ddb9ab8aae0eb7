using System;

namespace LanriVia
{
    internal class RepeatingCanvasHandler : PdfDictionary
    {
        private PageMode mode;
        
        private PageContent layout;
        
        private PdfDictionary canvasObject;
        
        private PdfDictionary secondaryObject;
        
        private ElementWalker document;
        
        private SerializedPageLayout pageLayoutEntry;

        public ElementWalker Canvas => this.document;
        
        public PageMode Mode 
        { 
            get => this.mode; 
            set
            { 
                if (this.mode != value)
                    this.mode = value; 
            } 
        }
        
        public PageContent Layout 
        { 
            get => this.layout; 
            set
            { 
                if (this.layout != value)
                    this.layout = value; 
            } 
        }

        public PdfDictionary Object
        {
            get
            {
                if (this.canvasObject == null)
                {
                    this.canvasObject = new PdfDictionary();
                    this.document.RegisterElement(this.canvasObject);
                }
                return this.canvasObject;
            }
        }
        
        public PdfDictionary Secondary
        {
            get
            {
                if (this.secondaryObject == null)
                {
                    this.secondaryObject = new PdfDictionary();
                    this.document.RegisterElement(this.secondaryObject);
                }
                return this.secondaryObject;
            }
        }
        
        internal SerializedPageLayout NameEntry => this.pageLayoutEntry;

        public RepeatingCanvasHandler(ElementWalker document)
        {
            if(document == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            
            this.document = document;
            
            this.EnsureTypeEntry();
            
            this.layout = PageContent.OneColumn;
        }

        public RepeatingCanvasHandler(ElementWalker document, PdfDictionary dictionary) : base(dictionary)
        {
            if(document == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            this.document = document;
            
            this.LoadEntries();
        }
        
        public override void Serialize(PdfStreamWriter writer)
        {
            if (writer == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            this.WriteViewerSettings();
            this.WriteObjectEntry();
            base.Serialize(writer);
        }
        
        private void EnsureTypeEntry()
        {
            if (ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ܭ", 17)))
                return;
            TextValue x;
            x = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ܭ", 17));
            this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ܭ", 17), x);
        }

        private void LoadEntries()
        {
            // Referenced entries are resolved lazily unless the document is expanded.
            bool flag = this.document == null || !this.document.IsExpanded();
            IPdfElement x;

            x = this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)];
            if (x != null)
            {
                x = this.document.GetElement(x, flag);
                if (!(x is TextValue))
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
                this.Mode = this.ParseMode(x as TextValue);
            }

            x = this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)];
            if (x != null)
            {
                x = this.document.GetElement(x, flag);
                if (!(x is TextValue))
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
                this.Layout = this.ParseLayout(x as TextValue);
            }

            x = this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)];
            if (x != null)
            {
                x = this.document.GetElement(x, flag);
                if (!(x is PdfDictionary))
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
                this.canvasObject = x as PdfDictionary;
            }

            x = this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)];
            if (x != null)
            {
                x = this.document.GetElement(x, flag);
                if (!(x is PdfDictionary))
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
                this.secondaryObject = x as PdfDictionary;
            }

            x = this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)];
            if (x == null)
                return;
            x = this.document.GetElement(x, flag);
            if (!(x is ContentBuffer))
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            this.pageLayoutEntry = new SerializedPageLayout(x as ContentBuffer);
            this.document.Renderer().MergeElements(x, this.pageLayoutEntry);
        }
        
        private PageContent ParseLayout(TextValue A_0)
        {
            PageContent x = PageContent.OneColumn;
            string text = A_0.Text;
            if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11))
                x = PageContent.OneColumn;
            else if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ܠ", 11))
                x = PageContent.SinglePage;
            else if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ܻ", 11))
                x = PageContent.TwoColumnLeft;
            else if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11))
                x = PageContent.TwoColumnRight;
            
            return x;
        }
        
        private PageMode ParseMode(TextValue A_0)
        {
            PageMode x = PageMode.UseNone;
            string text = A_0.Text;
            if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ܤ", 6))
                x = PageMode.FullScreen;
            else if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6))
                x = PageMode.UseNone;
            else if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ܥ", 6))
                x = PageMode.UseOC;
            else if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ܺ", 6))
                x = PageMode.UseOutlines;
            else if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6))
                x = PageMode.UseThumbs;
            else if (text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6))
                x = PageMode.UseAttachments;
            
            return x;
        }
        
        private void WriteViewerSettings()
        {
            TextValue x;
            x = MakeKey(PdfHelper.EnumToString(this.Mode));
            this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ܦ", 7), x);
            
            x = MakeKey(PdfHelper.EnumToString(this.Layout));
            this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ܦ", 7), x);
        }
        
        private void WriteObjectEntry()
        {
            PageWrapper x;
            
            if (canvasObject != null && !ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)))
            {
                x = new PageWrapper(canvasObject);
                this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), x);
            }
            if (secondaryObject != null && !ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)))
            {
                x = new PageWrapper(secondaryObject);
                this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), x);
            }
            if (this.document.ResourceRef.GetCanvas() != null)
            {
                this.WriteActionEntry();
            }
        }

        private void WriteActionEntry()
        {
            TextValue x;
            
            if (this.document.ResourceRef.GetCanvas() != null)
            {
                x = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
                this.Add(x, this.document.ResourceRef.GetCanvas() as ElementBase);
            }
        }
        
    }
}
