using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
    internal partial class TextLayoutEngine : LayoutBase, IImageLayout
    {
        public LayoutElement2 DrawImage(PointF A_0, Image A_1, SizeF A_2, DrawContext A_3)
        {
            if (A_1 == null)
                throw new Exception(PdfDocumentControl.DecryptString("\x636C\xa363\x636E\xa36B\x2064\xa36D\x7372\xa363\x636E\xa36B\x2064\x6C72\xa369", 5));
            return DrawImageInBox(A_0, A_1, A_2, A_3, RectangleF.Empty);
        }

        public LayoutElement2 DrawImageInBox(PointF A_0, Image A_1, SizeF A_2, DrawContext A_3, RectangleF A_4)
        {
            if (A_1 == null)
                throw new Exception(PdfDocumentControl.DecryptString("\x636C\xa363\x636E\xa36B\x2064\xa36D\x7372\xa363\x636E\xa36B\x2064\x6C72\xa369", 19));
            Image image = A_1.Clone() as Image;
            LayoutElement2 element = ImageFactory.FromImage(image);
            return PlaceElementCore(A_0, element, A_2, A_3, A_4);
        }

        public LayoutElement2 DrawImageAt(PointF A_0, Image A_1, DrawContext A_2)
        {
            if (A_1 == null)
                throw new Exception(PdfDocumentControl.DecryptString("\x636C\xa363\x636E\xa36B\x2064\xa36D\x7372\xa363\x636E\xa36B\x2064\x6C72\xa369", 18));
            return DrawImageInBox(A_0, A_1, SizeF.Empty, A_2, RectangleF.Empty);
        }

        public LayoutElement2 PlaceElement(PointF A_0, LayoutElement2 A_1)
        {
            if (A_1 == null)
                throw new Exception(PdfDocumentControl.DecryptString("\x636C\xa363\x636E\xa36B\x2064\xa36D\x7372\xa363\x636E\xa36B\x2064\x6C72\xa369", 15));
            return PlaceElementCore(A_0, A_1, SizeF.Empty, null, RectangleF.Empty);
        }

        public LayoutElement2 PlaceElementSized(PointF A_0, LayoutElement2 A_1, SizeF A_2)
        {
            if (A_1 == null)
                throw new Exception(PdfDocumentControl.DecryptString("\x636C\xa363\x636E\xa36B\x2064\xa36D\x7372\xa363\x636E\xa36B\x2064\x6C72\xa369", 10));
            return PlaceElementCore(A_0, A_1, A_2, null, RectangleF.Empty);
        }

        public LayoutElement2 PlaceElementInBox(PointF A_0, LayoutElement2 A_1, SizeF A_2, RectangleF A_3)
        {
            if (A_1 == null)
                throw new Exception(PdfDocumentControl.DecryptString("\x636C\xa363\x636E\xa36B\x2064\xa36D\x7372\xa363\x636E\xa36B\x2064\x6C72\xa369", 16));
            return PlaceElementCore(A_0, A_1, A_2, null, A_3);
        }

        public LayoutElement2 PlaceElementWithOptions(PointF A_0, LayoutElement2 A_1, SizeF A_2, DrawContext A_3)
        {
            if (A_1 == null)
                throw new Exception(PdfDocumentControl.DecryptString("\x636C\xa363\x636E\xa36B\x2064\xa36D\x7372\xa363\x636E\xa36B\x2064\x6C72\xa369", 19));
            return PlaceElementCore(A_0, A_1, A_2, A_3, RectangleF.Empty);
        }

        public LayoutElement2 PlaceElementCore(PointF A_0, LayoutElement2 A_1, SizeF A_2, DrawContext A_3, RectangleF A_4)
        {
            return FlowElement(A_0, A_1, A_2, -1f, -1f, A_3, A_4);
        }

        public LayoutElement2 DrawImageFlowing(PointF A_0, Image A_1, SizeF A_2, float A_3, float A_4, DrawContext A_5, RectangleF A_6)
        {
            if (A_1 == null)
                throw new Exception(PdfDocumentControl.DecryptString("\x636C\xa363\x636E\xa36B\x2064\xa36D\x7372\xa363\x636E\xa36B\x2064\x6C72\xa369", 14));
            Image image = A_1.Clone() as Image;
            LayoutElement2 element = ImageFactory.FromImage(image);
            return FlowElement(A_0, element, A_2, A_3, A_4, A_5, A_6);
        }

        public LayoutElement2 FlowElement(PointF A_0, LayoutElement2 A_1, SizeF A_2, float A_3, float A_4, DrawContext A_5, RectangleF A_6)
        {
            if (A_1 == null)
                throw new Exception(PdfDocumentControl.DecryptString("\x636C\xa363\x636E\xa36B\x2064\xa36D\x7372\xa363\x636E\xa36B\x2064\x6C72\xa369", 13));
            if (A_1.ᦹ())
                return null;
            bool flag = A_5 == null ? false : A_5.ᥩ();
            float available = ᢡ(A_0.Y, A_5);
            LayoutBase layout = this;
            DocumentSettings source = contentSource;
            bool flag2 = A_5 == null ? false : A_5.asf() != null && A_5.asf().ᜋ;
            float placed = 0f;
            float total;
            if (A_2.Height > 0f)
                total = A_2.Height;
            else
                total = PdfNumberFormatter.ᜀ((float)A_1.ᦸ(), LayoutMode.ᜅ, aly());
            if (A_3 > 0f)
                total = A_3;
            PdfImage pdfImage = A_1 as PdfImage;
            if (pdfImage.ᧁ() > 1)
            {
                A_1 = ImageFactory.CloneImage(A_1);
                pdfImage.ᡟ().ᝮ(false);
            }
            bool flag3 = true;
            if (A_5 != null)
            {
                flag3 = A_5.atb();
                if (A_5.atd())
                    flag3 = false;
            }
            int count = resources.ᜱ().Count;
            if (source is PageGraphics)
            {
                int index = resources.ᜱ().ayd(source as PageGraphics);
                PageSlot slot = new PageSlot(false, index, resources);
                if (A_5 != null && A_5.ash() != null)
                    A_5.ash().ᜄ(slot);
                if (slot.Selected())
                {
                    int first = count;
                    while (first < resources.ᜱ().Count)
                        resources.ᜱ().aye(resources.ᜱ().axs(first));
                    return null;
                }
            }
            int pageIndex = -1;
            bool firstPart = true;
            while (placed < total)
            {
                TextLayoutEngine engine = layout as TextLayoutEngine;
                float height = Math.Min(available, total - placed);
                if (!(height > 0f))
                    throw new Exception(PdfDocumentControl.DecryptString("\x636C\xa363\x636E\xa36B\x2064\xa36D\x7372\xa363\x636E\xa36B\x2064\x6C72\xa369", 13));
                RectangleF bounds = new RectangleF(firstPart ? A_0 : new PointF(A_0.X, 0f), new SizeF(A_4 > 0f ? A_4 : A_2.Width, height));
                if (A_5 != null && A_5.atf() && !A_5.atd())
                    A_6 = bounds;
                if (source is PageGraphics)
                    pageIndex = resources.ᜱ().ayd(source as PageGraphics);
                if (A_5 != null)
                {
                    A_5.ata(bounds);
                    A_5.asy(pageIndex);
                }
                ElementLayout elementLayout = new ElementLayout(pageIndex, bounds, -1, resources);
                if (A_5 != null && A_5.ash() != null)
                    A_5.ash().ᜄ(elementLayout);
                if ((A_5 != null && A_5.ath()) || (amf() && amh()))
                    A_1.ᧂ(resources);
                BreakRecord breakRecord = new BreakRecord(pageIndex, bounds, -1, resources);
                if (A_5 != null && A_5.ash() != null)
                    A_5.ash().ᜄ(breakRecord);
                engine.ᜅ(A_0, A_1, A_2, A_5, A_6);
                if (!flag3 || !(contentSource is PageGraphics))
                    break;
                placed += available;
                if (!flag || !(placed < total))
                    break;
                bool isLast = false;
                count = resources.ᜱ().Count;
                if (source is PageGraphics)
                {
                    int next = resources.ᜱ().ayd(source as PageGraphics) + 1;
                    isLast = flag2 ? true : next > count - 1;
                }
                source = ᜅ(source, flag2);
                int sourceIndex = source is PageGraphics ? resources.ᜱ().ayd(source as PageGraphics) : -1;
                PageSlot nextSlot = new PageSlot(isLast, sourceIndex, resources);
                if (A_5 != null && A_5.ash() != null)
                    A_5.ash().ᜄ(nextSlot);
                if (nextSlot.Selected())
                {
                    int start = Math.Max(sourceIndex, count);
                    while (start < resources.ᜱ().Count)
                        resources.ᜱ().aye(resources.ᜱ().axs(start));
                    return null;
                }
                A_0.Y = -placed;
                available = source.acd().ᢡ(0f, A_5);
                layout = source.acd();
                firstPart = false;
            }
            return A_1;
        }

        public LayoutElement2 PlaceElementAuto(PointF A_0, LayoutElement2 A_1, DrawContext A_2)
        {
            if (A_1 == null)
                throw new Exception(PdfDocumentControl.DecryptString("", 16));
            return PlaceElementCore(A_0, A_1, SizeF.Empty, A_2, RectangleF.Empty);
        }

        public LayoutElement2 DrawImageAtBox(PointF A_0, Image A_1, DrawContext A_2, RectangleF A_3)
        {
            if (A_1 == null)
                throw new Exception(PdfDocumentControl.DecryptString("", 17));
            return DrawImageInBox(A_0, A_1, SizeF.Empty, A_2, A_3);
        }

        public LayoutElement2 PlaceElementAtBox(PointF A_0, LayoutElement2 A_1, DrawContext A_2, RectangleF A_3)
        {
            if (A_1 == null)
                throw new Exception(PdfDocumentControl.DecryptString("", 8));
            return PlaceElementCore(A_0, A_1, SizeF.Empty, A_2, A_3);
        }
    }
}
