using System;
using System.Drawing;
using System.Text;

namespace LanriVia
{
    internal class PageNumberCanvas : CanvasElementBase, NativeTextBox, FormFieldImpl
    {
        private FontHandle contents;
        private int pageIndex;

        public PageNumberCanvas(CanvasContext context, RectangleF bounds, string caption, FontHandle font, ElementFactory factory)
            : base(context, bounds)
        {
            if (caption == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

            if (font == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

            LabelText = caption;
            SetContents(font);
            element = factory;
        }

        #region Properties

        [System.Runtime.CompilerServices.SpecialName]
        public string GetCaption()
        {
            return LabelText;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetCaption(string value)
        {
            if (value == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

            LabelText = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public FontHandle GetContents()
        {
            return contents;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetContents(FontHandle value)
        {
            if (object.ReferenceEquals(contents, value))
                return;

            contents = PdfHelper.ResolveObject(value);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetShowFirstPage()
        {
            return (Flags & ElementFlags.ShowOnFirstPage) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetShowFirstPage(bool value)
        {
            if (value)
            {
                Flags = Flags | ElementFlags.ShowOnFirstPage;
            }
            else
            {
                Flags = Flags & (~ElementFlags.ShowOnFirstPage);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetShowLastPage()
        {
            return (Flags & ElementFlags.ShowOnLastPage) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetShowLastPage(bool value)
        {
            if (value)
            {
                Flags = Flags | ElementFlags.ShowOnLastPage;
            }
            else
            {
                Flags = Flags & (~ElementFlags.ShowOnLastPage);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetPageIndex()
        {
            return pageIndex;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetPageIndex(int value)
        {
            if (value < 0)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

            if (pageIndex == value)
                return;

            pageIndex = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected internal override string GetTitle()
        {
            return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18);
        }

        #endregion

        #region Methods

        protected override void PrepareLayout()
        {
            base.PrepareLayout();
            AddPageIndexEntry();
            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), new LongItem(0L));
        }

        protected override void Bind(ElementWalker walker)
        {
            if (LabelText == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

            if (GetContents() == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

            if (element != null)
            {
                if (!((GetContents() as CanvasProxy).GetPageMetrics() is TextElement))
                {
                    element.RegisterFont(GetContents());
                }
                else
                {
                    CanvasElement2 defaultFont = element.GetDefaultFont();
                    if (defaultFont != null)
                    {
                        CanvasProxy proxy = new CanvasProxy(defaultFont);
                        proxy.SetLineWidth(GetContents().GetLineWidth());
                        proxy.SetClipped(GetContents().IsClipped());
                        proxy.SetStroked(GetContents().IsStroked());
                        proxy.SetDashed(GetContents().IsDashed());
                        proxy.SetShadowed(GetContents().IsShadowed());
                        SetContents(proxy);
                    }
                }
            }

            if (Style.GetFont() != 0)
            {
                DrawBackground((GetSettings().GetStart() as RepeatingCanvas).Layout());
            }
            else
            {
                DrawShadow((GetSettings().GetStart() as RepeatingCanvas).Layout());
            }

            StringBuilder builder = new StringBuilder();
            ElementLayouter layouter = (GetSettings().GetStart() as RepeatingCanvas).Layout() as ElementLayouter;
            RenderContext renderContext = layouter.CreateDefaultOptions();
            layouter.WriteElementMarkup(renderContext, Style.GetStrokeBrush(), builder);
            layouter.WriteFont(GetContents(), builder);
            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), new PdfString(builder.ToString()));
        }

        private void AddPageIndexEntry()
        {
            if (pageIndex == 0)
                return;

            LongItem item = new LongItem(pageIndex);
            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), item);
        }

        #endregion
    }
}
