/*
 * Draws a cloned repeating canvas element onto pages and builds text and image elements from
 * strings and images. The DrawPage overloads fill in missing arguments and funnel into
 * RenderElementLayout. The size defaults to the clone's oe() result, the context to a new one from
 * CreatePageOptions, and the bounds to an empty rectangle. RenderElementLayout draws the element
 * slice by slice, moving to the next page through ResolveCurrentPage while height remains and the
 * context allows it. The text and image builders validate their arguments, then pass through
 * BuildTextElement and PlaceImages, with an empty size or a null context where the caller gave
 * none.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{

        #region Public methods

        
        public void DrawPage(PointF location, ElementCloneResult repeatingCanvas)
        {
            if(repeatingCanvas == null)
                throw new Exception("Repeating canvas cannot be null.");

            DrawPageSized(location, repeatingCanvas.oe(), repeatingCanvas);
        }

        public void DrawPageElement(PointF location, ElementCloneResult repeatingCanvas, RenderContext pdfPage)
        {
            if(repeatingCanvas == null)
                throw new Exception("Repeating canvas cannot be null.");

            // No default context is created here, so pdfPage may be null; RenderElementLayout then
            // draws only one slice.
            DrawSizedElement(location, repeatingCanvas.oe(), repeatingCanvas, pdfPage);
        }

        public void DrawPageElementInBounds(PointF location, ElementCloneResult repeatingCanvas, RenderContext pdfPage, RectangleF bounds)
        {
            if(repeatingCanvas == null)
                throw new Exception("Repeating canvas cannot be null.");

            // Passing the caller's bounds keeps their width; an empty rectangle makes the width
            // fall back to the canvas width.
            RenderElementLayout(location, repeatingCanvas.oe(), repeatingCanvas, pdfPage, bounds);
        }
        
    
        public void DrawPageSized(PointF location, SizeF size, ElementCloneResult repeatingCanvas)
        {
            if(repeatingCanvas == null)
                throw new Exception("Repeating canvas cannot be null.");

            // A fresh context is created on each call, so no context state carries over between
            // draws.
            RenderContext pdfPage = this.CreatePageOptions();
            DrawSizedElement(location, size, repeatingCanvas, pdfPage);
        }
        
        public void DrawSizedElement(PointF location, SizeF size, ElementCloneResult repeatingCanvas, RenderContext pdfPage)
        {
            if(repeatingCanvas == null)
                throw new Exception("Repeating canvas cannot be null.");

            // An empty rectangle makes RenderElementLayout take the width from the current canvas.
            RectangleF bounds = RectangleF.Empty;
            RenderElementLayout(location, size, repeatingCanvas, pdfPage, bounds);
        }
        
        public void RenderElementLayout(PointF location, SizeF size, ElementCloneResult repeatingCanvas, RenderContext pdfPage, RectangleF bounds)
        {
            if(repeatingCanvas == null)
                throw new Exception("Repeating canvas cannot be null.");

            // Only when the context's rf() result is true may the element continue onto further
            // pages; with no context, a single slice is drawn.
            bool flag = false;
            if(pdfPage != null)
                flag = pdfPage.rf();
            
            bool isHeader = flag;
            // This is the room left on the page below location.Y, after the context's padding and
            // border, in the caller's unit.
            float availableHeight = this.ComputeVerticalOffset(location.Y, pdfPage);

            SizeF canvasSize = this.context.oe();
            float canvasWidth = canvasSize.Width;
            BezierDrawer renderer = this;
            ElementContent content = this.context;
            float renderedHeight = 0;

            // compute the element height
            if(size.Height <= 0)
                canvasSize = repeatingCanvas.oe();
            // A positive size height wins; otherwise the clone's oe() height is used. The
            // available height is then capped so a short element is not given more room than it
            // needs.
            float height = size.Height > 0 ? size.Height : canvasSize.Height;
            availableHeight = Math.Min(availableHeight, height);

            // RectangleF.IsEmpty is true when the width or height is not positive, so such bounds
            // take the canvas width.
            bounds.Width = bounds.IsEmpty ? canvasWidth : bounds.Width;
            bounds.Height = availableHeight;
            bounds.Location = location;

            // Example: a height of 1000 with 600 available on the first page draws one slice, then
            // moves on with location.Y = -600. If 700 is available on the next page,
            // renderedHeight reaches 1300 and the loop ends.
            while(renderedHeight < height)
            {
                (renderer as RepeatingCanvasRenderer).LayoutElementAt(location, size, repeatingCanvas, pdfPage, bounds);
                renderedHeight += availableHeight;

                if(!isHeader || !(renderedHeight < height))
                    break;

                // continue the rendering on the next page
                content = this.ResolveCurrentPage(content);
                // Each further slice uses the next page's content and its renderer. The bounds
                // restart at the top of that page with its full available height.
                renderer = content.og();
                // The negative offset shifts the element up by the part already drawn, so the next
                // slice continues where the last one stopped.
                location.Y = -renderedHeight;
                availableHeight = content.og().ComputeVerticalOffset(0f, pdfPage);
                bounds.Height = availableHeight;
                bounds.Y = 0;
            }
        }
        

        public FrameSequence CreateTextElement (PointF location, string htmlString, string cssText)
        {
            // The null checks come first so that null and empty strings get different messages.
            // The same checks are repeated in BuildTextElement, which every overload reaches.
            if(htmlString == null)
                throw new Exception("htmlString cannot be null.");
            if(cssText == null)
                throw new Exception("cssText cannot be null.");
            if(string.IsNullOrEmpty(htmlString))
                throw new Exception("htmlString cannot be empty.");
            if(string.IsNullOrEmpty(cssText))
                throw new Exception("cssText cannot be empty.");
            return BuildTextElement (location, SizeF.Empty, htmlString, cssText, null);
        }

        public FrameSequence CreateStyledTextElement (PointF location, string htmlString, string cssText, RenderContext pdfPage)
        {
            if(htmlString == null)
                throw new Exception("htmlString cannot be null.");
            if(cssText == null)
                throw new Exception("cssText cannot be null.");
            if(string.IsNullOrEmpty(htmlString))
                throw new Exception("htmlString cannot be empty.");
            if(string.IsNullOrEmpty(cssText))
                throw new Exception("cssText cannot be empty.");
            return BuildTextElement (location, SizeF.Empty, htmlString, cssText, pdfPage);
        }

        public FrameSequence CreateSizedTextElement (PointF location, SizeF size, string htmlString, string cssText)
        {
            if(htmlString == null)
                throw new Exception("htmlString cannot be null.");
            if(cssText == null)
                throw new Exception("cssText cannot be null.");
            if(string.IsNullOrEmpty(htmlString))
                throw new Exception("htmlString cannot be empty.");
            if(string.IsNullOrEmpty(cssText))
                throw new Exception("cssText cannot be empty.");
            return BuildTextElement (location, size, htmlString, cssText, null);
        }

        public FrameSequence BuildTextElement (PointF location, SizeF size, string htmlString, string cssText, RenderContext pdfPage)
        {
            if(htmlString == null)
                throw new Exception("htmlString cannot be null.");
            if(cssText == null)
                throw new Exception("cssText cannot be null.");
            if(string.IsNullOrEmpty(htmlString))
                throw new Exception("htmlString cannot be empty.");
            if(string.IsNullOrEmpty(cssText))
                throw new Exception("cssText cannot be empty.");

            // Both strings go through the same ElementFactory2 call before PlaceWithContext places
            // them with the location, size and context.
            FrameSequence htmlString_Int = ElementFactory2.ᜀ(htmlString);
            FrameSequence cssText_Int = ElementFactory2.ᜀ(cssText);
            return PlaceWithContext (location, size, htmlString_Int, cssText_Int, pdfPage);
        }
        
        public FrameSequence CreateImageElement (PointF location, System.Drawing.Image backgroundImage, System.Drawing.Image mask)
        {
            // Both images are required. The overloads differ only in whether a size and a render
            // context reach PlaceImages.
            if(backgroundImage == null)
                throw new Exception("The background image cannot be null.");
            if(mask == null)
                throw new Exception("The mask image cannot be null.");
            return PlaceImages (location, SizeF.Empty, backgroundImage, mask, null);
        }

        public FrameSequence CreateStyledImageElement (PointF location, System.Drawing.Image backgroundImage, System.Drawing.Image mask, RenderContext pdfPage)
        {
            if(backgroundImage == null)
                throw new Exception("The background image cannot be null.");
            if(mask == null)
                throw new Exception("The mask image cannot be null.");
            return PlaceImages (location, SizeF.Empty, backgroundImage, mask, pdfPage);
        }

        public FrameSequence CreateSizedImageElement (PointF location, SizeF size, System.Drawing.Image backgroundImage, System.Drawing.Image mask)
        {
            if(backgroundImage == null)
                throw new Exception("The background image cannot be null.");
            if(mask == null)
                throw new Exception("The mask image cannot be null.");
            return PlaceImages (location, size, backgroundImage, mask, null);
        }
        #endregion
	}
}
