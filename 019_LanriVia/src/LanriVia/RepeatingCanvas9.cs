using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using DradaVexPdf;


namespace LanriVia
{
    internal class RepeatingCanvas9 : RepeatingElement2, ILinesBlock, IItem, CanvasBase2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root"></param>
        /// <param name="enclosingRect"></param>
        /// <param name="tagAttributes"></param>
        /// <param name="canvasFont"></param>
        /// <param name="allListElems"></param>
        public RepeatingCanvas9(CanvasContext root, RectangleF enclosingRect, string[] tagAttributes, FontHandle canvasFont, ElementFactory allListElems)
            : base(root, enclosingRect, tagAttributes, canvasFont)
        {
            this.element = allListElems;
        }

        /// <summary>
        /// Binds the element
        /// </summary>
        /// <param name="tagVisualState"></param>
        protected override void Bind(ElementWalker tagVisualState)
        {
            int keyIndex = 10;

            string bulletString;

            CanvasContent bulletedListItemCanvas;
            CanvasSettings bulletedListItemCanvasClip;

            if (element != null)
            {
                if ((PageEvent as CanvasProxy).GetPageMetrics() is TextElement)
                {
                    CanvasElement2 defaultFont = element.GetDefaultFont();
                    if (defaultFont != null)
                    {
                        CanvasProxy canvasProxy = new CanvasProxy(defaultFont);
                        canvasProxy.SetLineWidth(PageEvent.GetLineWidth());
                        canvasProxy.SetClipped(PageEvent.IsClipped());
                        canvasProxy.SetStroked(PageEvent.IsStroked());
                        canvasProxy.SetDashed(PageEvent.IsDashed());
                        canvasProxy.SetShadowed(PageEvent.IsShadowed());
                        PageEvent = canvasProxy;
                    }
                }
                else
                {
                    element.RegisterFont(PageEvent);
                }
            }

            if (ChildNames.Length == 0)
                bulletString = string.Empty;
            else
                bulletString = ChildNames[0];

            if (LabelText == null || LabelText.Length == 0)
                LabelText = bulletString;

            if (TitleText == null || TitleText.Length == 0)
                TitleText = bulletString;

            if (IsAbsolute)
                bulletedListItemCanvas = (GetSettings().GetStart() as RepeatingCanvas).Layout();
            else
                bulletedListItemCanvas = Context.GetPainter();

            if ((int)Style.GetFont() != 0)
                DrawBackground((GetSettings().GetStart() as RepeatingCanvas).Layout());
            else
                DrawShadow((GetSettings().GetStart() as RepeatingCanvas).Layout());

            bulletedListItemCanvasClip = new CanvasSettings();

            PdfColor2 foreColor = Style.GetStrokeBrush();
            if (foreColor.IsEmpty)
                foreColor = PdfColor2.FromColor(Color.Black);
            else
                foreColor = Style.GetStrokeBrush();

            bulletedListItemCanvasClip.SetGlow(foreColor);
            bulletedListItemCanvasClip.SetLabel(new CanvasSettings.LabelInfo(RepeatingCanvasInPdfPageEventParams.DecodeString("", keyIndex), true));
            bulletedListItemCanvasClip.SetStroke(RenderMode.Stroke);

            float findexX = 2f;
            float findexY = 0f;

            if (IsAbsolute)
            {
                findexX += CreateLayout().Bounds().X;
                findexY += CreateLayout().Bounds().Y;
            }

            if (Fitted)
                Array.Sort(ChildNames, Comparer.Default);

            if (IsAbsolute)
            {
                string[] childNames = ChildNames;
                for (int i = 0; i < childNames.Length; i++)
                {
                    string childName = childNames[i];
                    bulletedListItemCanvas.DrawTextAtInBounds(findexX, findexY, childName, PageEvent, bulletedListItemCanvasClip, AdjustLocation(CreateLayout().Bounds()));
                    findexY += PageEvent.GetWidth();
                }
            }

            StringBuilder content = new StringBuilder();
            ElementLayouter listItemPathObjContainer = bulletedListItemCanvas as ElementLayouter;
            RenderContext renderContext = listItemPathObjContainer.CreateDefaultOptions();
            listItemPathObjContainer.WriteElementMarkup(renderContext, Style.GetStrokeBrush(), content);
            listItemPathObjContainer.WriteFont(PageEvent, content);
            Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", keyIndex), new PdfString(content.ToString()));
        }

    }
}
