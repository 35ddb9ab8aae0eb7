using System;
using DradaVexPdf;

namespace LanriVia
{
    internal class RepeatingCanvasPageEvent2 : PageEventBase
    {
        private RepeatingCanvas canvas;
        private bool enabled;

        public virtual IRepeatingCanvas Canvas
        {
            get
            {
                if (canvas == null)
                    canvas = new RepeatingCanvas(this);
                return canvas;
            }
            set
            {
                if (ReferenceEquals(canvas, value))
                    return;
                canvas = value as RepeatingCanvas;
            }
        }

        public PageEventBase ToBaseEvent
        {
            get { return this; }
        }

        public bool IsEnabled
        {
            get { return enabled; }
        }

        public void SetEnabled(bool value)
        {
            enabled = value;
        }

        public RepeatingCanvasPageEvent2()
        {
        }

        public RepeatingCanvasPageEvent2(RepeatingCanvasPageEvents2 creator)
        {
            setDynamicContentData(creator);
        }

        public RepeatingCanvasPageEvent2(PageEventBase baseEvent) : base(baseEvent)
        {
        }

        public override void OnPageEnd(IVisitor visitor)
        {
            if (visitor == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 0));

            AttachCanvas(visitor.ᜇ());
            AddRepeatingContent();
            base.OnPageEnd(visitor);
        }

        protected virtual void AddRepeatingContent()
        {
            updateCanvasContent();
            updateDynamicData();
            updateDynamicPageCounts();
        }

        internal virtual void AttachCanvas(PdfCanvas pdfCanvas)
        {
            if (canvas != null && canvas.Count > 0)
                canvas.ᜎ(pdfCanvas);
        }

        private void updateCanvasContent()
        {
            ContentItem content = (Canvas as RepeatingCanvas).ᜎ();
            if (content != null)
            {
                Add(RepeatingCanvasInPdfPageEventParams.b(":6DF2TS\u0001:6jval\u0005:\x1C@!k!:", 12), new ArrayElement(content));
                return;
            }

            ju(RepeatingCanvasInPdfPageEventParams.b("\x06之\x0Fֺὀ᜿Ὁられ\x06炜", 12));
        }

        private void updateDynamicData()
        {
            ContentItem content = (Canvas as RepeatingCanvas).ᜏ();
            if (content != null)
            {
                Add(RepeatingCanvasInPdfPageEventParams.b("\x06\x0E;赀灩洔瀓Ἧᙘിᵁ,@kC", 17), new ArrayElement(content));
                return;
            }
            ju(RepeatingCanvasInPdfPageEventParams.b("\x06之\x0Fֺὀ᜿Ὁられ\x06炜", 17));
        }

        private void updateDynamicPageCounts()
        {
            IntegerElement pageCount;
            if (canvas != null && canvas.Count > 0)
            {
                pageCount = new IntegerElement(canvas.ᜐ());
                Add(RepeatingCanvasInPdfPageEventParams.b("\x06\x05灣ܗ㩚朝棨浓傦㕗ᕚ", 0), pageCount);
            }
        }

        private void setDynamicContentData(RepeatingCanvasPageEvents2 creator)
        {
            if (creator != null)
            {
                jy(EnumHelper.ᜀ(OutlineOption.UseOutlines));
                creator.jp(RepeatingCanvasInPdfPageEventParams.b("\x06\x05灣ܗ㩚朝棨浓傦㕗ᕚ", 5), new ArrayElement(this));
            }
        }
    }
}
