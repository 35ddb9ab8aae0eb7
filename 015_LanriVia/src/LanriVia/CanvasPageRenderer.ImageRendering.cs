using System;
using System.Collections.Generic;
using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// Represents an extended canvas; this class provides functions to draw on canvas
    /// </summary>
    internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
    {
        /// <summary>
        /// Draws an element with clipping
        /// </summary>
        /// <param name="point">The coordinates of the top-left corner of the drawn element</param>
        /// <param name="image">The drawn element</param>
        /// <param name="availableSize">The available size for displaying the element</param>
        /// <param name="clippingRectangle">Specifies the clipping rectangle to be used</param>
        /// <returns>The rendered element</returns>
        public ICanvasElement Render(PointF point, ICanvasElement image, SizeF availableSize, RectangleF clippingRectangle)
        {
            if (image == null)
                throw new Exception("The specified image to draw on PDF canvas is null.");

            return RenderCore(point, image, availableSize, null, clippingRectangle);
        }

        /// <summary>
        /// Draws an element with advanced rendering propertiers
        /// </summary>
        /// <param name="point">The coordinates of the top-left corner of the drawn element</param>
        /// <param name="image">The drawn element</param>
        /// <param name="availableSize">The available size for displaying the element</param>
        /// <param name="renderingProperties">Specifies the rendering properties</param>
        /// <returns>The rendered element</returns>
        public ICanvasElement RenderWithParams(PointF point, ICanvasElement image, SizeF availableSize, IRenderContext renderingProperties)
        {
            if (image == null)
                throw new Exception("The specified image to draw on PDF canvas is null.");

            return RenderCore(point, image, availableSize, renderingProperties, RectangleF.Empty);
        }

        /// <summary>
        /// Draws an element with advanced rendering propertiers and clipping
        /// </summary>
        /// <param name="point">The coordinates of the top-left corner of the drawn element</param>
        /// <param name="image">The drawn element</param>
        /// <param name="availableSize">The available size for displaying the element</param>
        /// <param name="renderingProperties">Specifies the rendering properties</param>
        /// <param name="clippingRectangle">Specifies the clipping rectangle to be used</param>
        /// <returns>The rendered element</returns>
        public ICanvasElement RenderCore(PointF point, ICanvasElement image, SizeF availableSize, IRenderContext renderingProperties, RectangleF clippingRectangle)
        {
            return RenderLayout(point, image, availableSize, -1f, -1f, renderingProperties, clippingRectangle);
        }

        /// <summary>
        /// Draws an image with advanced rendering propertiers and clipping
        /// </summary>
        /// <param name="point">The coordinates of the top-left corner of the drawn image</param>
        /// <param name="image">The drawn image</param>
        /// <param name="availableSize">The available size for displaying the image</param>
        /// <param name="imagePdfHeight">The height of the drawn image when greater than 0</param>
        /// <param name="imagePdfWidth">The width of the drawn image when greater than 0</param>
        /// <param name="renderingProperties">Specifies the rendering properties</param>
        /// <param name="clippingRectangle">Specifies the clipping rectangle to be used</param>
        /// <returns>The rendered element</returns>
        public ICanvasElement RenderImage(PointF point, Image image, SizeF availableSize, float imagePdfHeight, float imagePdfWidth, 
            IRenderContext renderingProperties, RectangleF clippingRectangle)
        {
            if (image == null)
                throw new Exception("The specified image to draw on PDF canvas is null.");

            ICanvasElement imageElement = ImageFactory.Create(image.Clone() as Image);
            return RenderLayout(point, imageElement, availableSize, imagePdfHeight, imagePdfWidth,
                renderingProperties, clippingRectangle);
        }

        /// <summary>
        /// Draws an element with advanced rendering propertiers, clipping and page break handling
        /// </summary>
        /// <param name="point">The coordinates of the top-left corner of the drawn element</param>
        /// <param name="imageElement">The drawn image element</param>
        /// <param name="availableSize">The available size for displaying the element</param>
        /// <param name="imagePdfHeight">The height of the drawn element when greater than 0</param>
        /// <param name="imagePdfWidth">The width of the drawn element when greater than 0</param>
        /// <param name="renderingProperties">Specifies the rendering properties</param>
        /// <param name="clippingRectangle">Specifies the clipping rectangle to be used</param>
        /// <returns>The rendered element or null if the rendering was cancelled</returns>
        public ICanvasElement RenderLayout(PointF point, ICanvasElement imageElement, SizeF availableSize, float imagePdfHeight, float imagePdfWidth,
            IRenderContext renderingProperties, RectangleF clippingRectangle)
        {
            if (imageElement == null)
                throw new Exception("The specified element to draw on PDF canvas is null.");

            if (imageElement.IsEmpty())
                return null;

            bool continueOnNextPages = renderingProperties != null ? renderingProperties.ContinueOnNextPages() : false;
            float pageAvailableHeight = GetAlignedX(point.Y, renderingProperties);
            ICanvasLayout pageCanvas = this;
            ElementNode pageNode = Settings;
            bool forceNewPage = renderingProperties != null && renderingProperties.GetBreakSettings() != null ?
                renderingProperties.GetBreakSettings().ForceNewPage : false;
            float renderedHeight = 0f;

            float totalHeight = availableSize.Height > 0f ? availableSize.Height :
                EnumHelper.ConvertUnits((float)imageElement.GetHeight(), LayoutConstants.DefaultUnit, GetUnit());
            if (imagePdfHeight > 0f)
                totalHeight = imagePdfHeight;

            ContainerElement imageElem = imageElement as ContainerElement;
            if (imageElem != null && imageElem.GetChildCount() > 1)
            {
                imageElement = ImageFactory.Create(imageElement);
                imageElem.GetOptions().SetShared(false);
            }

            bool allowPageBreak = true;
            if (renderingProperties != null)
            {
                allowPageBreak = renderingProperties.AllowPageBreak();
                if (renderingProperties.IsFixedPosition())
                    allowPageBreak = false;
            }

            int pageCount = Measurer.GetPages().Count;
            if (pageNode is IElementKey)
            {
                int nodePageIndex = Measurer.GetPages().IndexOf(pageNode as IElementKey);
                CursorSnapshot startSnapshot = new CursorSnapshot(false, nodePageIndex, Measurer);
                if (renderingProperties != null && renderingProperties.GetEventHandler() != null)
                    renderingProperties.GetEventHandler().Raise(startSnapshot);

                if (startSnapshot.IsCancelled())
                {
                    int removeIndex = pageCount;
                    while (removeIndex < Measurer.GetPages().Count)
                        Measurer.GetPages().Remove(Measurer.GetPages().GetAt(removeIndex));
                    return null;
                }
            }

            int imagePageIndex = -1;
            RectangleF imageClippingRectangle = RectangleF.Empty;
            bool isPageBegin = true;
            while (renderedHeight < totalHeight)
            {
                CanvasPageRenderer pageRenderer = pageCanvas as CanvasPageRenderer;

                float splitImageHeight = System.Math.Min(pageAvailableHeight, totalHeight - renderedHeight);
                if (!(splitImageHeight > 0))
                    throw new Exception("The available size for drawing the specified image is too small.");

                RectangleF splitImageRectangle = new RectangleF(isPageBegin ? point :
                    new PointF(point.X, 0f), new SizeF(imagePdfWidth > 0 ? imagePdfWidth : availableSize.Width, splitImageHeight));
                if (renderingProperties != null && renderingProperties.ClipContent() &&
                    !renderingProperties.IsFixedPosition())
                    clippingRectangle = splitImageRectangle;

                imageClippingRectangle = splitImageRectangle;
                if (pageNode is IElementKey)
                    imagePageIndex = Measurer.GetPages().IndexOf(pageNode as IElementKey);
                if (renderingProperties != null)
                {
                    renderingProperties.SetBounds(imageClippingRectangle);
                    renderingProperties.SetPageIndex(imagePageIndex);
                }

                ItemSlot itemSlot = new ItemSlot(imagePageIndex, imageClippingRectangle, -1, Measurer);
                if (renderingProperties != null && renderingProperties.GetEventHandler() != null)
                    renderingProperties.GetEventHandler().Raise(itemSlot);

                if ((renderingProperties != null && renderingProperties.TrackRendering()) || (IsTracking() && IsTrackingCurrentObject()))
                    imageElement.Register(Measurer);

                ItemLayoutRecord layoutRecord = new ItemLayoutRecord(imagePageIndex, imageClippingRectangle, -1, Measurer);
                if (renderingProperties != null && renderingProperties.GetEventHandler() != null)
                    renderingProperties.GetEventHandler().Raise(layoutRecord);

                pageRenderer.RenderSlice(point, imageElement, availableSize, renderingProperties, clippingRectangle);

                if (!allowPageBreak || !(Settings is IElementKey))
                    return imageElement;

                renderedHeight += pageAvailableHeight;
                if (!continueOnNextPages || !(renderedHeight < totalHeight))
                    return imageElement;

                bool createsNewPage = false;
                pageCount = Measurer.GetPages().Count;
                if (pageNode is IElementKey)
                {
                    int nextPageIndex = Measurer.GetPages().IndexOf(pageNode as IElementKey) + 1;
                    createsNewPage = forceNewPage || nextPageIndex > pageCount - 1;
                }

                pageNode = GetNextNode(pageNode, forceNewPage);
                int nextNodePageIndex = pageNode is IElementKey ? Measurer.GetPages().IndexOf(pageNode as IElementKey) : -1;
                CursorSnapshot pageSnapshot = new CursorSnapshot(createsNewPage, nextNodePageIndex, Measurer);
                if (renderingProperties != null && renderingProperties.GetEventHandler() != null)
                    renderingProperties.GetEventHandler().Raise(pageSnapshot);

                if (pageSnapshot.IsCancelled())
                {
                    int removeIndex = System.Math.Max(nextNodePageIndex, pageCount);
                    while (removeIndex < Measurer.GetPages().Count)
                        Measurer.GetPages().Remove(Measurer.GetPages().GetAt(removeIndex));
                    return null;
                }

                point.Y = -renderedHeight;
                pageAvailableHeight = pageNode.GetCanvas().GetAlignedX(0f, renderingProperties);
                pageCanvas = pageNode.GetCanvas();
                isPageBegin = false;
            }

            return imageElement;
        }

        /// <summary>
        /// Draws an element by performing advanced rendering and page break handling
        /// </summary>
        /// <param name="point">The coordinates of the top-left corner of drawn element</param>
        /// <param name="element">The drawn element</param>
        /// <param name="renderingProperties">Specifies the rendering properties</param>
        /// <returns>The rendered element</returns>
        public ICanvasElement RenderElement(PointF point, ICanvasElement element, IRenderContext renderingProperties)
        {
            if (element == null)
                throw new Exception("The specified element to draw on PDF canvas is null.");

            return RenderCore(point, element, SizeF.Empty, renderingProperties, RectangleF.Empty);
        }

        /// <summary>
        /// Draws an image by performing advanced rendering and page break handling
        /// </summary>
        /// <param name="point">The coordinates of the top-left corner of drawn image</param>
        /// <param name="image">The drawn image</param>
        /// <param name="renderingProperties">Specifies the rendering properties</param>
        /// <param name="clippingRectangle">Specifies the clipping rectangle to be used</param>
        /// <returns>The rendered element</returns>
        public ICanvasElement RenderImageAt(PointF point, Image image, IRenderContext renderingProperties,
            RectangleF clippingRectangle)
        {
            if (image == null)
                throw new Exception("The specified image to draw on PDF canvas is null.");

            return RenderImageCore(point, image, SizeF.Empty, renderingProperties, clippingRectangle);
        }

        /// <summary>
        /// Draws an element by performing advanced rendering and page break handling
        /// </summary>
        /// <param name="point">The coordinates of the top-left corner of the drawn element</param>
        /// <param name="element">The drawn element</param>
        /// <param name="renderingProperties">Specifies the rendering properties</param>
        /// <param name="clippingRectangle">Specifies the clipping rectangle to be used</param>
        /// <returns>The rendered element</returns>
        public ICanvasElement RenderAt(PointF point, ICanvasElement element, IRenderContext renderingProperties,
            RectangleF clippingRectangle)
        {
            if (element == null)
                throw new Exception("The specified element to draw on PDF canvas is null.");

            return RenderCore(point, element, SizeF.Empty, renderingProperties, clippingRectangle);
        }

        /// <summary>
        /// Draws children images by performing advanced rendering and page break handling
        /// </summary>
        /// <param name="point">The coordinates of the top-left corner of the first drawn child element</param>
        /// <param name="images">The drawn images</param>
        /// <param name="childSizes">The sizes of the child images</param>
        /// <param name="horzSeparation">Specifies the horizontal separation between the child images</param>
        /// <param name="vertSeparation">Specifies the vertical separation between the child images</param>
        /// <param name="maxResizePercent">Specifies the maximum resize percent to be applied to the child images</param>
        /// <param name="renderingProperties">Specifies the rendering properties</param>
        /// <param name="clippingRectangle">Specifies the clipping rectangle to be used</param>
        /// <param name="lastRenderedChildImageIndex">The index of last child image drawn</param>
        /// <param name="chidrenBoundsRectangle">The bounds rectangle of all drawn child images</param>
        /// <param name="childImageRectangles">The bounds rectangles for each drawn child image</param>
        /// <returns>The rendered element</returns>
        public ICanvasElement RenderImages(PointF point, Image[] images, Size[] childSizes, float horzSeparation,
            float vertSeparation, float maxResizePercent,
            IRenderContext renderingProperties, RectangleF clippingRectangle,
            out int lastRenderedChildImageIndex, out RectangleF chidrenBoundsRectangle,
            out RectangleF[] childImageRectangles)
        {
            if (images == null || images.Length == 0)
                throw new Exception("images array is null or empty");

            ICanvasElement[] imageElements = new ICanvasElement[images.Length];
            for (int i = 0; i < images.Length; i++)
            {
                ICanvasElement imageElement = ImageFactory.Create(images[i]);
                imageElements[i] = imageElement;
            }

            return LayoutElements(point, imageElements, childSizes, horzSeparation, vertSeparation,
                        maxResizePercent, renderingProperties, clippingRectangle, 
                        out lastRenderedChildImageIndex, out chidrenBoundsRectangle, out childImageRectangles);
        }
    }
}
