using System;
using System.Collections;
using System.Drawing;

using LanriVia;

using DradaVexPdf;

namespace LanriVia
{
    internal class RepeatingCanvas : ContentBuffer, BitmapData2, ElementGroup
    {
        private TextValue text = null;
        private RectangleF bounds = RectangleF.Empty;
        private TransformMatrix style;
        private PdfPageDictionary pageDictionary = null;
        private CanvasContent layout = null;

        private ElementWalker walker;
        private object tag;
        private ArrayList children = null;

        public PointF Location() { return bounds.Location; }
        public void Location(PointF A_0) { if (bounds.Location != A_0) { bounds.Location = A_0; } }
        public SizeF Size() { return bounds.Size; }
        public void Size(SizeF A_0) { if (bounds.Size != A_0) { bounds.Size = A_0; } }
        public RectangleF Bounds() { return bounds; }
        public void Bounds(RectangleF A_0) { if (bounds != A_0) { bounds = A_0; } }
        public CanvasContent Layout() { if (layout == null) { layout = new ElementLayouter(this.walker, this); }  return layout; }
        PdfPageDictionary BitmapData2.GetChildLayout() { if (pageDictionary == null) { pageDictionary = new PdfPageDictionary(); } return pageDictionary; }
        void BitmapData2.SetChildLayout(PdfPageDictionary A_0) { if ((object)pageDictionary != (object)A_0) { pageDictionary = A_0; } }
        float BitmapData2.GetLeftOffset() { return 0.0f; }
        float BitmapData2.GetTopOffset() { return 0.0f; }
        float BitmapData2.GetRightOffset() { return 0.0f; }
        float BitmapData2.GetBottomOffset() { return 0.0f; }
        public Thickness Defaults() { return Thickness.Zero; }
        SizeF BitmapData2.GetBoxSize() { return Size(); }
        CanvasContent BitmapData2.GetPainter() { return Layout(); }
        RepeatingCanvasCollection BitmapData2.GetLayoutItems() { return this.GetObjectTable(); }
        protected internal string GetText() { if (!TextValue.SameValue(text, null)) { return text.Text; } return null; }
        protected internal void SetText(string A_0) { if (TextValue.SameValue(text, null) || (text.Text != A_0)) { text = (new TextValue(A_0)); } }
        protected internal TextValue GetContent() { return text; }
        protected internal TransformMatrix GetStyle() { return style; }
        protected internal void SetTag(object A_0) { tag = A_0; }
        private BitmapData2 AsBitmapData() { return this; }
        public ArrayList GetChildren() { if (children == null) { children = new ArrayList(); } return children; }

        private RepeatingCanvas(ElementWalker A_0) { walker = A_0; SetText(this.walker.GenerateId()); }

        public RepeatingCanvas(ElementWalker A_0, SizeF A_1) : this(A_0, new RectangleF(PointF.Empty, A_1)) { }

        public RepeatingCanvas(ElementWalker A_0, RectangleF A_1) : this(A_0) { this.bounds = A_1; }

        BitmapData2 BitmapData2.FindPageElement(bool A_0) { return this; }

        public override void Serialize(PdfStreamWriter A_0)
        {
            if (A_0 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("[c۔㽍㰯ᒱ。멳ꫵ\\䬷", 13));
            }

            WriteEntries();

            WriteTransform();

            base.Serialize(A_0);
        }

        private void WriteEntries()
        {
            InsertLayoutResult();
            WriteFirstKey();
            WriteSecondKey();
            WriteTextKey();
            WriteBoundsBox();

            this.WritePageReference();
        }

        private void WriteTransform()
        {
            this.WriteStyleMatrix();
        }

        private void InsertLayoutResult()
        {
            ElementLayouter layouter = Layout() as ElementLayouter;
            LayoutResult result = layouter.BuildPathData(this.Location().X, this.Location().Y, this.Size().Width, this.Size().Height);
            ((BitmapData2)this).GetLayoutItems().Insert(0, result);
        }

        private void WriteFirstKey()
        {
            TextValue x = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("畑珸᧣ᗌ쒥짞䲤", 8));
            this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("曫瘬欯ꒆ蚗蒹⸹", 8), x);
        }

        private void WriteSecondKey()
        {
            TextValue x = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ப", 16));
            this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("曫瘬欯ꒆ蚗蒹⸹", 16), x);
        }

        private void WriteTextKey()
        {
            TextValue x = MakeKey(this.GetText());
            this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("桮疰欯ꒆ蚗蒹⸹", 3), x);
        }

        private void WriteBoundsBox()
        {
            CanvasBox x = new CanvasBox(this.Bounds());
            this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("畑禬欯ꒆ蚗蒹⸹", 15), x);
        }

        private void WriteStyleMatrix()
        {
            if (this.GetStyle() != null)
            {
                this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("綰噦揮䏺覙唚䖯⶷㒱", 14), (IPdfElement)PdfHelper.ToMatrixValues(this.GetStyle().CurrentMatrix()));
            }
        }

        private void WritePageReference()
        {
            this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("畑砬", 0), this.AsBitmapData().GetChildLayout());
        }
    }
}
