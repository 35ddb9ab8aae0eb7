/*
 * Public entry points that place an element group (canvas), or a pair of paths or images, on the
 * page. The Draw* overloads reject a null canvas and pass on to RenderCanvas. On the way they fill
 * in the canvas's own size, or a default render context, where the caller gives none. RenderCanvas
 * cuts the canvas height into slices that fit the space left on a page and lays out each slice
 * through LayoutChildElements. When the context allows multiple pages, it moves to the page
 * returned by WrapPage and shifts the position up by the height already drawn. The Create*
 * overloads check both path or image arguments and hand them to CreateElementCore, ComposeElement
 * or LayoutImagesWithParams.
 */
using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
    internal partial class ElementLayouter : CanvasContent, IRenderable
    {
        #region Public methods
        public void DrawAtPoint(PointF pos, ElementGroup canvas)
        {
            if (canvas == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }

            // Draws the canvas at the size given by RepeatingCanvas.Size().
            DrawSized(pos, (canvas as RepeatingCanvas).Size(), canvas);
        }

        public void DrawAtPointWithContext(PointF pos, ElementGroup canvas, RenderContext PdfDocument)
        {
            if (canvas == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            }

            DrawSizedWithContext(pos, (canvas as RepeatingCanvas).Size(), canvas, PdfDocument);
        }

        public void DrawInRectangle(PointF pos, ElementGroup canvas, RenderContext PdfDocument, RectangleF canvasDestSrcRect)
        {
            if (canvas == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            }

            // Draws at the canvas's own size with the caller's rectangle; RenderCanvas keeps that
            // rectangle's width unless it is empty, and always replaces its height and location.
            RenderCanvas(pos, (canvas as RepeatingCanvas).Size(), canvas, PdfDocument, canvasDestSrcRect);
        }

        public void DrawSized(PointF pos, SizeF size, ElementGroup canvas)
        {
            if (canvas == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }

            // A default context is created here, so this path never reaches RenderCanvas with a
            // null context.
            RenderContext defaultContext = CreateDefaultOptions();
            DrawSizedWithContext(pos, size, canvas, defaultContext);
        }

        public void DrawSizedWithContext(PointF pos, SizeF size, ElementGroup canvas, RenderContext PdfDocument)
        {
            if (canvas == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }

            // An empty rectangle makes RenderCanvas take its width from the layout box size.
            RenderCanvas(pos, size, canvas, PdfDocument, RectangleF.Empty);
        }

        public void RenderCanvas(PointF pos, SizeF size, ElementGroup canvas, RenderContext PdfDocument, RectangleF canvasDestSrcRect)
        {
            if (canvas == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            }

            // Spanning pages needs a context that reports multiple pages; otherwise the loop below
            // draws one slice and stops.
            bool HasPdfDocument = (PdfDocument != null && PdfDocument.GetMultiplePages());

            // The value ComputeAvailableWidth returns for pos.Y is used below as the height of the
            // first slice.
            float useSpace = ComputeAvailableWidth(pos.Y, PdfDocument);

            SizeF canvasSize = this.layoutState.GetBoxSize();

            float canvasWidth = canvasSize.Width;

            CanvasContent renderingTarget = this;
            BitmapData2 page = this.layoutState;

            float yShift = 0f;

            float renderingCanvasHeight;
            // A zero or negative requested height falls back to the canvas's own height;
            // canvasSize is overwritten here, but canvasWidth was already taken from the layout
            // box.
            if (size.Height <= 0f)
            {
                canvasSize = (canvas as RepeatingCanvas).Size();
                renderingCanvasHeight = canvasSize.Height;
            }
            else
            {
                renderingCanvasHeight = size.Height;
            }

            // The first slice is never taller than the canvas; for example, 300 left on the page
            // and a 120-high canvas gives one slice of 120.
            useSpace = Math.Min(useSpace, renderingCanvasHeight);

            // Width comes from the caller's rectangle, or from the layout box when the rectangle
            // is empty; height and location are always overwritten.
            canvasDestSrcRect.Width = canvasDestSrcRect.IsEmpty ? canvasWidth : canvasDestSrcRect.Width;
            canvasDestSrcRect.Height = useSpace;
            canvasDestSrcRect.Location = pos;

            // Example: height 500, 300 left on the first page, 400 usable on the next. The first
            // slice covers 0–300 and yShift becomes 300. Then pos.Y becomes -300 on the wrapped
            // page, the next slice adds 400, and yShift reaches 700, which ends the loop.
            while (yShift < renderingCanvasHeight)
            {
                (renderingTarget as ElementLayouter).LayoutChildElements(pos, size, canvas, PdfDocument, canvasDestSrcRect);

                yShift += useSpace;

                if (!HasPdfDocument || !(yShift < renderingCanvasHeight))
                {
                    break;
                }

                // Every slice after the first is drawn by the painter of the page returned by
                // WrapPage, not by this instance.
                page = this.WrapPage(page);
                renderingTarget = page.GetPainter();

                // Moving the origin up by the height already drawn makes the next part of the
                // canvas start at the top of the new page.
                pos.Y = -yShift;

                // On later pages the slice height is the full space available from the top, with
                // no clamp to the canvas height as on the first slice.
                useSpace = page.GetPainter().ComputeAvailableWidth(0f, PdfDocument);
                canvasDestSrcRect.Height = useSpace;
                canvasDestSrcRect.Y = 0f;
            }
        }

        public INode CreateElement(PointF pos, string firstPath, string secondPath)
        {
            if (firstPath == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            if (secondPath == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            if (firstPath == String.Empty)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            if (secondPath == String.Empty)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            // No size and no context are passed; CreateElementCore repeats these same checks
            // before loading both paths.
            return CreateElementCore(pos, SizeF.Empty, firstPath, secondPath, null);
        }

        public INode CreateElementWithContext(PointF pos, string firstPath, string secondPath, RenderContext PdfDocument)
        {
            if (firstPath == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }

            if (secondPath == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }

            if (firstPath == String.Empty)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }

            if (secondPath == String.Empty)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }

            return CreateElementCore(pos, SizeF.Empty, firstPath, secondPath, PdfDocument);
        }

        public INode CreateSizedElement(PointF pos, SizeF size, string firstPath, string secondPath)
        {
            if (firstPath == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            if (secondPath == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            if (firstPath == String.Empty)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            if (secondPath == String.Empty)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            return CreateElementCore(pos, size, firstPath, secondPath, null);
        }

        public INode CreateElementCore(PointF pos, SizeF size, string firstPath, string secondPath, RenderContext PdfDocument)
        {
            if (firstPath == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            if (secondPath == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            if (firstPath == String.Empty)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            if (secondPath == String.Empty)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            // Both paths become nodes through ImageNodeFactory, and ComposeElement places them
            // with an empty destination rectangle.
            INode firstNode = ImageNodeFactory.CreateFromPath(firstPath);
            INode secondNode = ImageNodeFactory.CreateFromPath(secondPath);

            return ComposeElement(pos, size, firstNode, secondNode, PdfDocument, RectangleF.Empty);
        }

        public INode CreateImageElement(PointF pos, Image firstImage, Image secondImage)
        {
            if (firstImage == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }

            if (secondImage == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }

            // Images skip path loading and go straight to LayoutImagesWithParams with no size and
            // no context.
            return LayoutImagesWithParams(pos, SizeF.Empty, firstImage, secondImage, null);
        }

        public INode CreateImageElementWithContext(PointF pos, Image firstImage, Image secondImage, RenderContext PdfDocument)
        {
            if (firstImage == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }

            if (secondImage == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }

            return LayoutImagesWithParams(pos, SizeF.Empty, firstImage, secondImage, PdfDocument);
        }
        #endregion
    }
}
