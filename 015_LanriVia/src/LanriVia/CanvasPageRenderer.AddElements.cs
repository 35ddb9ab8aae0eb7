/*
 * Puts an element, or a text area built from strings or images, onto the canvas page. Every
 * AddElement overload rejects a null element and passes the call on to ElementFactory, filling in
 * what the caller left out: the element's own size when no size is given, a context from
 * CreateDefaultContext when no context is given, and an empty display rectangle unless one is
 * given. ElementFactory draws the element once. When the context is paginated, it instead draws
 * slice after slice across successive nodes and their renderers until the element's whole height
 * is covered. The string AddTextArea overloads reject null or empty arguments, turn both strings
 * into elements through ImageFactory.Create and place them with PlaceElementPair. The Image
 * overloads pass both images to PlaceImages.
 */
using System;
using System.Drawing;

namespace LanriVia
{
    internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
    {
        public void AddElement(PointF topLeft, ElementPlacement element)
        {
            // A null element is rejected here, before GetSize below is called on it, so the caller
            // gets the message that names the parameter.
            if (element == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "element"
                }));
            }
            // With no size given, the element's own size is used and the call goes on through the
            // size-taking overload, which supplies a default context.
            this.AddElement(topLeft, element.GetSize(), element);
        }

        public void AddElement(PointF topLeft, ElementPlacement element, IRenderContext calcArgs)
        {
            if (element == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "element"
                }));
            }
            // The caller's context is kept, so the default-context step is skipped; an empty
            // display rectangle is added by the next overload.
            this.AddElement(topLeft, element.GetSize(), element, calcArgs);
        }

        public void AddElement(PointF topLeft, ElementPlacement element, IRenderContext calcArgs, RectangleF elementDisplayOptions)
        {
            if (element == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "element"
                }));
            }
            // Goes straight to ElementFactory so the caller's display rectangle is kept;
            // ElementFactory replaces its width only if the rectangle is empty.
            this.ElementFactory(topLeft, element.GetSize(), element, calcArgs, elementDisplayOptions);
        }

        public void AddElement(PointF topLeft, SizeF rendSize, ElementPlacement element)
        {
            if (element == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "element"
                }));
            }
            // A fresh default context is created on each call that has none, and it decides
            // whether ElementFactory paginates.
            IRenderContext calcArgs = this.CreateDefaultContext();
            this.AddElement(topLeft, rendSize, element, calcArgs);
        }

        public void AddElement(PointF topLeft, SizeF rendSize, ElementPlacement element, IRenderContext calcArgs)
        {
            if (element == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "element"
                }));
            }
            // An empty rectangle makes ElementFactory take the settings width as the display
            // width.
            RectangleF r = RectangleF.Empty;
            this.ElementFactory(topLeft, rendSize, element, calcArgs, r);
        }

        public void ElementFactory(PointF topLeft, SizeF rendSize, ElementPlacement element, IRenderContext calcArgs, RectangleF elementDisplayOptions)
        {
            if (element == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "element"
                }));
            }
            // Without a context, or with one that is not paginated, the loop below draws exactly
            // one slice even when the element is taller than that slice.
            bool paginate = calcArgs != null && calcArgs.IsPaginated();
            // addedHeight is the slice height for the current page, taken from GetAlignedX at the
            // starting Y; it is capped below so one slice is never taller than the element.
            float addedHeight = this.GetAlignedX(topLeft.Y, calcArgs);
            SizeF sizeF = this.Settings.GetSize();
            float width = sizeF.Width;
            CanvasPageRenderer renderer = this;
            ElementNode node = this.Settings;
            float renderedHeight = 0f;
            float height;
            // A requested height of zero or less falls back to the element's own height, so
            // callers can pass SizeF.Empty to mean natural size.
            if (rendSize.Height <= 0f) {
                sizeF = element.GetSize();
                height = sizeF.Height;
            }
            else {
                height = rendSize.Height;
            }
            float elementHeight = height;
            addedHeight = Math.Min(addedHeight, elementHeight);
            // RectangleF.IsEmpty is true when the width or the height is zero or less, so a caller
            // rectangle of 300 by 0 also counts as empty and gets the settings width.
            elementDisplayOptions.Width = elementDisplayOptions.IsEmpty ? width : elementDisplayOptions.Width;
            elementDisplayOptions.Height = addedHeight;
            elementDisplayOptions.Location = topLeft;
            // Worked case, paginated: element height 250, first slice 100, next page slice 200;
            // the first pass draws 100, moves to a new node, sets topLeft.Y to -100, draws 200
            // more, reaches 300 and stops.
            while (renderedHeight < elementHeight) {
                renderer.DrawPlacement(topLeft, rendSize, element, calcArgs, elementDisplayOptions);
                renderedHeight += addedHeight;
                if (!paginate || !(renderedHeight < elementHeight)) {
                    break;
                }
                // Each continuation creates the following node from the current one, so slices
                // chain from page to page, and drawing switches to that node's renderer.
                node = this.CreateNextNode(node);
                renderer = node.GetRenderer();
                // The negative Y moves the element up by the part already drawn, so the next slice
                // shows the continuation at the top of the new page.
                topLeft.Y = -renderedHeight;
                // Later slices are measured from the top (0) of the new renderer, and the display
                // rectangle restarts at Y 0 while its X and width carry over.
                addedHeight = node.GetRenderer().GetAlignedX(0f, calcArgs);
                elementDisplayOptions.Height = addedHeight;
                elementDisplayOptions.Y = 0f;
            }
        }

        public ICanvasElement AddTextArea(PointF topLeft, string html, string baseURL)
        {
            // Null and empty are checked separately so that each case gets its own message; both
            // strings must be non-empty.
            if (html == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "html"
                }));
            }
            if (baseURL == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "baseURL"
                }));
            }
            if (string.IsNullOrEmpty(html)) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeEmptyString", new object[] {
                    "html"
                }));
            }
            if (string.IsNullOrEmpty(baseURL)) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeEmptyString", new object[] {
                    "baseURL"
                }));
            }
            // Passes SizeF.Empty and a null context; the five-argument overload checks the same
            // arguments again before building elements.
            return this.AddTextArea(topLeft, SizeF.Empty, html, baseURL, null);
        }

        public ICanvasElement AddTextArea(PointF topLeft, string html, string baseURL, IRenderContext calcArgs)
        {
            if (html == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "html"
                }));
            }
            if (baseURL == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "baseURL"
                }));
            }
            if (string.IsNullOrEmpty(html)) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeEmptyString", new object[] {
                    "html"
                }));
            }
            if (string.IsNullOrEmpty(baseURL)) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeEmptyString", new object[] {
                    "baseURL"
                }));
            }
            // Like the overload above, but the caller's context is passed on.
            return this.AddTextArea(topLeft, SizeF.Empty, html, baseURL, calcArgs);
        }

        public ICanvasElement AddTextArea(PointF topLeft, SizeF textAreaSize, string html, string baseURL)
        {
            if (html == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "html"
                }));
            }
            if (baseURL == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "baseURL"
                }));
            }
            if (string.IsNullOrEmpty(html)) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeEmptyString", new object[] {
                    "html"
                }));
            }
            if (string.IsNullOrEmpty(baseURL)) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeEmptyString", new object[] {
                    "baseURL"
                }));
            }
            // Keeps the caller's size but passes a null context.
            return this.AddTextArea(topLeft, textAreaSize, html, baseURL, null);
        }

        public ICanvasElement AddTextArea(PointF topLeft, SizeF textAreaSize, string html, string baseURL, IRenderContext calcArgs)
        {
            if (html == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "html"
                }));
            }
            if (baseURL == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "baseURL"
                }));
            }
            if (string.IsNullOrEmpty(html)) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeEmptyString", new object[] {
                    "html"
                }));
            }
            if (string.IsNullOrEmpty(baseURL)) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeEmptyString", new object[] {
                    "baseURL"
                }));
            }
            // Both strings go through ImageFactory.Create, and the two resulting elements are
            // placed together by PlaceElementPair with the given size and context.
            ICanvasElement htmlElement = ImageFactory.Create(html);
            ICanvasElement baseElement = ImageFactory.Create(baseURL);
            return this.PlaceElementPair(topLeft, textAreaSize, htmlElement, baseElement, calcArgs);
        }

        public ICanvasElement AddTextArea(PointF topLeft, Image textAreaImage, Image preloadImage)
        {
            // The Image overloads check only for null; the images' size and content are not
            // checked here.
            if (textAreaImage == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "textAreaImage"
                }));
            }
            if (preloadImage == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "preloadImage"
                }));
            }
            // With no size and no context given, SizeF.Empty and null are passed to PlaceImages.
            return this.PlaceImages(topLeft, SizeF.Empty, textAreaImage, preloadImage, null);
        }

        public ICanvasElement AddTextArea(PointF topLeft, Image textAreaImage, Image preloadImage, IRenderContext calcArgs)
        {
            if (textAreaImage == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "textAreaImage"
                }));
            }
            if (preloadImage == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "preloadImage"
                }));
            }
            return this.PlaceImages(topLeft, SizeF.Empty, textAreaImage, preloadImage, calcArgs);
        }

        public ICanvasElement AddTextArea(PointF topLeft, SizeF textAreaSize, Image textAreaImage, Image preloadImage)
        {
            if (textAreaImage == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "textAreaImage"
                }));
            }
            if (preloadImage == null) {
                throw new Exception(Core.SR.GetString("Param_CanNotBeNull", new object[] {
                    "preloadImage"
                }));
            }
            return this.PlaceImages(topLeft, textAreaSize, textAreaImage, preloadImage, null);
        }
    }
}
