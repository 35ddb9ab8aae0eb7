namespace LanriVia
{
    using System.Runtime.CompilerServices;
    internal class PageCanvas : PageCanvasBase {
        private static readonly int elementCount;
        private PageContext context;

        public PageContext GetContext() {
            return this.context;
        }

        public void SetContext(PageContext A_0) {
            if (!ReferenceEquals(this.context, A_0)) {
                this.context = A_0;
            }
        }

        static PageCanvas() {
            elementCount = 2;
        }

        public PageCanvas() {
        }

        protected override int GetElementCount() {
            return elementCount;
        }

        protected override void AppendCanvasElement() {
            int num2 = 14;
            base.AppendCanvasElement();
            if (jt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num2))) {
                return;
            }
            ArrayElement element = new ArrayElement(this.GetContext());
            base.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num2), element);
        }
    }
}
