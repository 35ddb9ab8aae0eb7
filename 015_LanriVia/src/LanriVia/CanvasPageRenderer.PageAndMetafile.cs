using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace LanriVia
{
    internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
    {
        private void RenderPage(ICanvasElement element, Size size, IRenderContext context, RectangleF bounds)
        {
            if (element == null)
                return;

            Metafile metafile = element.ᥐ();
            if (metafile == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 6));

            IDrawingState state = (element as ContainerElement).ᡨ();
            SizeF pageSize = new SizeF(size.Width, size.Height);

            if (state.ᢂ())
                return;

            IPdfElement pdfElement = this.ᜅ(metafile, pageSize, context);
            state.ᜮ(pdfElement);
        }

        private void RenderWithFlag(ICanvasElement element, IRenderContext context, RectangleF bounds)
        {
            if (element == null)
                return;

            Metafile metafile = element.ᥐ();
            if (metafile == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));

            context.ᣃ().ᜁ = true;
            this.ᜆ(metafile, context);
            context.ᣃ().ᜁ = false;
        }

        private void RenderMetafile(ICanvasElement element, IRenderContext context, RectangleF bounds)
        {
            if (element == null)
                return;

            Metafile metafile = element.ᥐ();
            if (metafile == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));

            this.ᜅ(metafile, context);
        }

        private ICanvasElement LayoutCanvasElement(PointF location, ICanvasElement element, Size naturalSize, SizeF size, IRenderContext context, RectangleF bounds)
        {
            if (element == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 0));

            Metafile metafile = element.ᥐ();
            if (metafile == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 0));

            if (this.DrawOffsetItem(location, element, size, context, bounds))
                return null;

            IDrawingState state = (element as ContainerElement).ᡨ();
            SizeF metafileSize = new SizeF(naturalSize.Width, naturalSize.Height);
            float width = size.Width;
            float height = size.Height;
            float aspectRatio = metafileSize.Width / metafileSize.Height;

            if (width <= 0f && height <= 0f)
            {
                size.Width = EnumHelper.ᜀ(metafileSize.Width, LayoutConstants.ᜆ);
                size.Height = EnumHelper.ᜀ(metafileSize.Height, LayoutConstants.ᜆ);
            }
            else if (width <= 0f)
            {
                size.Width = size.Height * aspectRatio;
            }
            else if (height <= 0f)
            {
                size.Height = size.Width / aspectRatio;
            }

            IPdfElement pdfElement = null;
            if (state.ᢂ())
            {
                pdfElement = state.ᢁ();
            }
            else
            {
                pdfElement = this.ᜅ(metafile, metafileSize);
                state.ᜮ(pdfElement);
            }

            this.ᜅ(location, size, (ElementPlacement)pdfElement, context, bounds);
            return element;
        }
    }
}
