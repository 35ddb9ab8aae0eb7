using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace LanriVia {

    internal class RepeatingCanvasRenderer : CanvasElementBase, IPageElement, ITextRenderable, PdfObjectBase {

        private PdfPageContext pageContext;

        public RepeatingCanvasRenderer(IElementKey previewLayoutStyle, RectangleF boxRectangle, string[] contentData, StyleInfo element, PdfPageContext pageContext)
            : base(previewLayoutStyle, boxRectangle, contentData, element) {
            this.pageContext = pageContext;
        }

        #region Protected methods

        protected override void Render(PdfCanvas htmlLayouter) {
            string barText = null;
            ICanvasLayout canvasLayout = null;
            LayoutConstants2 textLayoutStyle = null;
            float textX = 0;
            float textY = 0;
            CanvasSection section = null;
            string[] textLines = null;
            int lineIndex = 0;
            StringBuilder diagnosticsData = null;
            IRenderContext renderContext = null;
            ContentElement contentElement = null;
            PdfColor textColor;

            if (pageContext != null) {
                if (!((GetElement() as ContentElement).GetOwner() is FontLoader)) {
                    pageContext.AddElement(GetElement());
                }
                else {
                    section = pageContext.GetSection();
                    if (section != null) {
                        contentElement = new ContentElement(section);
                        contentElement.SetLocation(GetElement().GetLocation());
                        contentElement.SetSize(GetElement().GetSize());
                        contentElement.SetVisible(GetElement().GetVisible());
                        contentElement.SetBorder(GetElement().GetBorderWidth());
                        contentElement.SetBorder(GetElement().GetBorderColor());
                        SetElement(contentElement);
                    }
                }
            }

            barText = GetTexts().Length != 0 ? GetTexts()[0] : string.Empty;

            if (GetPrimaryText() == null || GetPrimaryText().Length == 0)
                SetPrimaryValue(barText);
            if (GetSecondaryText() == null || GetSecondaryText().Length == 0)
                SetSecondaryValue(barText);

            if (HasOwnCanvas())
                canvasLayout = GetCanvas().GetLayout();
            else
                canvasLayout = GetParentElement().GetOwnerCanvas().GetLayout();

            if (GetRenderSettings().GetTarget() != 0)
                SetPrimaryValue(GetCanvas().GetLayout());
            else
                SetSecondaryValue(GetCanvas().GetLayout());

            textLayoutStyle = new LayoutConstants2();
            textColor = GetRenderSettings().GetColor();
            textLayoutStyle.SetColor(textColor.IsEmpty() ? PdfColor.FromColor(Color.Black) : GetRenderSettings().GetColor());
            textLayoutStyle.SetFont(new LayoutConstants2.FontInfo(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 17), true));
            textLayoutStyle.SetState(CanvasState.Normal);
            textX = 2f;
            textY = 0f;

            if (HasOwnCanvas()) {
                textX += GetLayoutInfo().GetBounds().X;
                textY += GetLayoutInfo().GetBounds().Y;
            }

            if (ShouldSortTexts())
                Array.Sort(GetTexts(), Comparer.Default);

            if (HasOwnCanvas()) {
                textLines = GetTexts();
                for (lineIndex = 0; lineIndex < textLines.Length; lineIndex++) {
                    canvasLayout.DrawText(textX, textY, textLines[lineIndex], GetElement(), textLayoutStyle, CreateClip(GetLayoutInfo().GetBounds()));
                    textY += GetElement().GetLineHeight();
                }
            }

            diagnosticsData = new StringBuilder();
            CanvasPageRenderer pageRenderer = canvasLayout as CanvasPageRenderer;
            renderContext = pageRenderer.CreateDefaultContext();
            pageRenderer.WriteContext(renderContext, GetRenderSettings().GetColor(), diagnosticsData);
            pageRenderer.WriteElement(GetElement(), diagnosticsData);
            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 17), new PdfString(diagnosticsData.ToString()));
        }

        #endregion
    }
}
