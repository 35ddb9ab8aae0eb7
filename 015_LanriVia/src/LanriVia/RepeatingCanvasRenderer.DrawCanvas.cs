using System;
using System.Drawing;

using DradaVexPdf;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
    {

        #region public methods

        /// <summary>
        /// Draws a canvas on a PDF page
        /// </summary>
        /// <param name="location">The location where to draw the canvas (the location specifies the top left corner of the canvas)</param>
        /// <param name="canvas">The canvas to draw</param>
        /// <param name="maxSize">Maximum size of the canvas</param>
        /// <param name="renderContext">Optional render context</param>
        /// <returns>The drawn canvas or null if the drawing was stopped</returns>
        public FrameSequence Draw(PointF location, FrameSequence canvas, SizeF maxSize, RenderContext renderContext)
        {
            if (canvas == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ぐがぐぃげぎげかがうぐぐげすはうがすぃごごじえうげごす", 10));
            }

            return DrawWithBounds(location, canvas, maxSize, renderContext, RectangleF.Empty);
        }

        /// <summary>
        /// Draws a canvas on a PDF page
        /// </summary>
        /// <param name="location">The location where to draw the canvas (the location specifies the top left corner of the canvas)</param>
        /// <param name="canvas">The canvas to draw</param>
        /// <param name="maxSize">Maximum size of the canvas</param>
        /// <param name="renderContext">Optional render context</param>
        /// <param name="savedCanvasBounds">The bounds of the saved canvas on the current PDF page</param>
        /// <returns>The drawn canvas or null if the drawing was stopped</returns>
        public FrameSequence DrawWithBounds(PointF location, FrameSequence canvas, SizeF maxSize, RenderContext renderContext, RectangleF savedCanvasBounds)
        {
            return DrawCore(location, canvas, maxSize, -1f, -1f, renderContext, savedCanvasBounds);
        }

        /// <summary>
        /// Draws an image on a PDF page
        /// </summary>
        /// <param name="location">The location where to draw the image (the location specifies the top left corner of the image)</param>
        /// <param name="image">The image to draw</param>
        /// <param name="maxSize">Maximum size of the image</param>
        /// <param name="desiredHeight">The desired height or a value less or equal to 0 to use the canvas height</param>
        /// <param name="desiredWidth">The desired width or a value less or equal to 0 to use the maximum width</param>
        /// <param name="renderContext">Optional render context</param>
        /// <param name="savedCanvasBounds">The bounds of the saved canvas on the current PDF page</param>
        /// <returns>The drawn canvas or null if the drawing was stopped</returns>
        public FrameSequence DrawImage(PointF location, Image image, SizeF maxSize, float desiredHeight, float desiredWidth, RenderContext renderContext, RectangleF savedCanvasBounds)
        {
            if (image == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ぐがぐぃげぎげかかかがかぐえじおいがえいすじぉぎえぉ", 14));
            }

            FrameSequence imageCanvas = ElementFactory2.ᜀ(image.Clone() as Image);
            return DrawCore(location, imageCanvas, maxSize, desiredHeight, desiredWidth, renderContext, savedCanvasBounds);
        }

        /// <summary>
        /// Draws a canvas on a PDF page, continuing on the next pages when it does not fit
        /// </summary>
        /// <param name="location">The location where to draw the canvas (the location specifies the top left corner of the canvas)</param>
        /// <param name="canvas">The canvas to draw</param>
        /// <param name="maxSize">Maximum size of the canvas</param>
        /// <param name="desiredHeight">The desired height or a value less or equal to 0 to use the canvas height</param>
        /// <param name="desiredWidth">The desired width or a value less or equal to 0 to use the maximum width</param>
        /// <param name="renderContext">Optional render context</param>
        /// <param name="savedCanvasBounds">The bounds of the saved canvas on the current PDF page</param>
        /// <returns>The drawn canvas or null if the drawing was stopped</returns>
        public FrameSequence DrawCore(PointF location, FrameSequence canvas, SizeF maxSize, float desiredHeight, float desiredWidth, RenderContext renderContext, RectangleF savedCanvasBounds)
        {
            if (canvas == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ぐぐぐぐかがうぐぐげすはうがすぃごごじえうげごす", 14));
            }

            if (canvas.tc())
                return null;

            bool repeatOnNextPages = renderContext != null && renderContext.rf();

            float availableHeight = ComputeVerticalOffset(location.Y, renderContext);
            BezierDrawer currentRenderer = this;
            ElementContent currentPage = context;

            bool forceNewPage = renderContext != null && renderContext.ᣃ() != null && renderContext.ᣃ().ᜋ;

            float drawnHeight = 0f;

            // set max draw height
            float canvasFullHeight = maxSize.Height;
            if (maxSize.Height <= 0)
            {
                canvasFullHeight = PdfUtilities.ConvertUnits((float)canvas.ta(), LayoutSettings.ᜅ, Phase());
            }

            if (desiredHeight > 0)
            {
                canvasFullHeight = desiredHeight;
            }

            PageObject composedHtmlCanvas = canvas as PageObject;
            if (composedHtmlCanvas.ᥗ() > 1)
            {
                canvas = ElementFactory2.ᜀ(canvas);
                composedHtmlCanvas.ᡨ().ᜮ(false);
            }

            bool continueOnNextPage = true;
            if (renderContext != null)
            {
                continueOnNextPage = renderContext.ᣕ();
                if (renderContext.ᣗ())
                    continueOnNextPage = false;
            }

            int pageCount = layoutContext.mm().Count;
            if (currentPage is AnnotationParent)
            {
                int startPageIndex = layoutContext.mm().tv(currentPage as AnnotationParent);
                RenderState startState = new RenderState(false, startPageIndex, layoutContext);
                if (renderContext != null && renderContext.ᣅ() != null)
                    renderContext.ᣅ().ᜄ(startState);

                if (startState.ᜄ())
                {
                    int pageToRemove = pageCount;
                    while (pageToRemove < layoutContext.mm().Count)
                        layoutContext.mm().tw(layoutContext.mm().tk(pageToRemove));

                    return null;
                }
            }

            int savedCanvasIndexOfPage = -1;
            RectangleF sizeDrawnOnCurrentPage = RectangleF.Empty;
            bool isFirstPage = true;

            while (drawnHeight < canvasFullHeight)
            {
                RepeatingCanvasRenderer pageRenderer = currentRenderer as RepeatingCanvasRenderer;

                // draw the part of canvas that fits on the available height
                float ch = Math.Min(availableHeight, canvasFullHeight - drawnHeight);
                if (!(ch > 0))
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ぐぐぐぐかがうぐぐげすはうがすぃごごじえうげごす", 14));

                RectangleF sizeToDraw = new RectangleF(isFirstPage ? location : new PointF(location.X, 0f),
                    new SizeF(desiredWidth > 0 ? desiredWidth : maxSize.Width, ch));
                if (renderContext != null && renderContext.ᣙ() && !renderContext.ᣗ())
                {
                    savedCanvasBounds = sizeToDraw;
                }

                sizeDrawnOnCurrentPage = sizeToDraw;
                if (currentPage is AnnotationParent)
                {
                    savedCanvasIndexOfPage = layoutContext.mm().tv(currentPage as AnnotationParent);
                }

                // mark page canvas index and location
                if (renderContext != null)
                {
                    renderContext.ᣔ(sizeDrawnOnCurrentPage);
                    renderContext.ᣒ(savedCanvasIndexOfPage);
                }

                LayoutBox drawFirstPageMarker = new LayoutBox(savedCanvasIndexOfPage, sizeDrawnOnCurrentPage, -1, layoutContext);
                if (renderContext != null && renderContext.ᣅ() != null)
                    renderContext.ᣅ().ᜄ(drawFirstPageMarker);

                if ((renderContext != null && renderContext.ᣛ()) || (Visible() && Suspended()))
                    canvas.ᥘ(layoutContext);

                ImageRegion drawPageMarker = new ImageRegion(savedCanvasIndexOfPage, sizeDrawnOnCurrentPage, -1, layoutContext);
                if (renderContext != null && renderContext.ᣅ() != null)
                    renderContext.ᣅ().ᜄ(drawPageMarker);

                pageRenderer.LayoutElement(location, canvas, maxSize, renderContext, savedCanvasBounds);

                if (!continueOnNextPage || !(context is AnnotationParent))
                    return canvas;

                drawnHeight += availableHeight;

                if (!repeatOnNextPages || !(drawnHeight < canvasFullHeight))
                    return canvas;

                // move to the next page
                bool isNewPage = false;
                pageCount = layoutContext.mm().Count;
                if (currentPage is AnnotationParent)
                {
                    int nextPageIndex = layoutContext.mm().tv(currentPage as AnnotationParent) + 1;
                    isNewPage = forceNewPage || nextPageIndex > pageCount - 1;
                }

                currentPage = ResolvePage(currentPage, forceNewPage);

                int currentPageIndex = currentPage is AnnotationParent ? layoutContext.mm().tv(currentPage as AnnotationParent) : -1;
                RenderState pageState = new RenderState(isNewPage, currentPageIndex, layoutContext);
                if (renderContext != null && renderContext.ᣅ() != null)
                    renderContext.ᣅ().ᜄ(pageState);

                if (pageState.ᜄ())
                {
                    int pageToRemove = Math.Max(currentPageIndex, pageCount);
                    while (pageToRemove < layoutContext.mm().Count)
                        layoutContext.mm().tw(layoutContext.mm().tk(pageToRemove));

                    return null;
                }

                location.Y = -drawnHeight;
                availableHeight = currentPage.og().ComputeVerticalOffset(0f, renderContext);
                currentRenderer = currentPage.og();
                isFirstPage = false;
            }

            return canvas;
        }

        /// <summary>
        /// Draws a canvas on a PDF page
        /// </summary>
        /// <param name="location">The location where to draw the canvas (the location specifies the top left corner of the canvas)</param>
        /// <param name="canvas">The canvas to draw</param>
        /// <param name="renderContext">Optional render context</param>
        /// <returns>The drawn canvas or null if the drawing was stopped</returns>
        public FrameSequence DrawAt(PointF location, FrameSequence canvas, RenderContext renderContext)
        {
            if (canvas == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ぐぐげかかぐがげいすはうがすぃごごじえうげごす", 15));
            }

            return DrawWithBounds(location, canvas, SizeF.Empty, renderContext, RectangleF.Empty);
        }

        /// <summary>
        /// Draws an image on a PDF page
        /// </summary>
        /// <param name="location">The location where to draw the image (the location specifies the top left corner of the image)</param>
        /// <param name="image">The image to draw</param>
        /// <param name="renderContext">Optional render context</param>
        /// <param name="savedCanvasBounds">The bounds of the saved canvas on the current PDF page</param>
        /// <returns>The drawn canvas or null if the drawing was stopped</returns>
        public FrameSequence DrawImageAt(PointF location, Image image, RenderContext renderContext, RectangleF savedCanvasBounds)
        {
            if (image == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ぐぐかがかかぐがげいがえじおいがえいすじぉぎえぉ", 4));
            }

            return AddImageCore(location, image, SizeF.Empty, renderContext, savedCanvasBounds);
        }

        /// <summary>
        /// Draws a canvas on a PDF page
        /// </summary>
        /// <param name="location">The location where to draw the canvas (the location specifies the top left corner of the canvas)</param>
        /// <param name="canvas">The canvas to draw</param>
        /// <param name="renderContext">Optional render context</param>
        /// <param name="savedCanvasBounds">The bounds of the saved canvas on the current PDF page</param>
        /// <returns>The drawn canvas or null if the drawing was stopped</returns>
        public FrameSequence DrawBounded(PointF location, FrameSequence canvas, RenderContext renderContext, RectangleF savedCanvasBounds)
        {
            if (canvas == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ぐぐぐぐかかぐがげいすはうがすぃごごじえうげごす", 11));
            }

            return DrawWithBounds(location, canvas, SizeF.Empty, renderContext, savedCanvasBounds);
        }

        /// <summary>
        /// Draws a tiled canvas on a PDF page
        /// </summary>
        /// <param name="location">The location where to draw the image (the location specifies the top left corner of the tiled canvas)</param>
        /// <param name="tiledCanvases">An array of canvases to tile</param>
        /// <param name="tileSizes">An array with tile sizes for each canvas</param>
        /// <param name="desiredTilingWidth">The desired tiling width (will be used to fit a number of tiles per line)</param>
        /// <param name="desiredTilingHeight">The desired tiling height</param>
        /// <param name="desiredTileSpacing">The desired spacing between tiles</param>
        /// <param name="renderContext">Optional render context</param>
        /// <param name="savedCanvasBounds">The bounds of the saved canvas on the current PDF page</param>
        /// <param name="tileCount">The number of tiles drawn</param>
        /// <param name="tiledCanvasBounds">The bounds of the tiled canvas on the current PDF page</param>
        /// <param name="tiledCanvasTileBounds">The bounds of each tile of the tiled canvas on the current PDF page</param>
        /// <returns>The result of the tiled layout</returns>
        public FrameSequence DrawMany(PointF location, Image[] tiledCanvases, Size[] tileSizes, float desiredTilingWidth, float desiredTilingHeight, float desiredTileSpacing, RenderContext renderContext, RectangleF savedCanvasBounds, out int tileCount, out RectangleF tiledCanvasBounds, out RectangleF[] tiledCanvasTileBounds)
        {
            if (tiledCanvases == null || tiledCanvases.Length == 0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ぐぐかかぐがげいすはうがすぃごごじえうげごす", 14));
            }

            FrameSequence[] thumbCanvases = new FrameSequence[tiledCanvases.Length];
            for (int i = 0; i < tiledCanvases.Length; i++)
            {
                FrameSequence thumbCanvas = ElementFactory2.ᜀ(tiledCanvases[i]);
                thumbCanvases[i] = thumbCanvas;
            }

            return LayoutRows(location, thumbCanvases, tileSizes, desiredTilingWidth, desiredTilingHeight, desiredTileSpacing, renderContext, savedCanvasBounds, out tileCount, out tiledCanvasBounds, out tiledCanvasTileBounds);
        }

        #endregion
    }
}
