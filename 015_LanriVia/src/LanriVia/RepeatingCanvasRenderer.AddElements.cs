/*
 * Adds drawing and placement calls to RepeatingCanvasRenderer as families of overloads that each
 * funnel into one core call. The DrawString overloads build a PointF from x and y, and all of them
 * end in DrawEllipseBounded, passing 0 for dx and dy, null for the context and RectangleF.Empty
 * for the bounds when a caller omits them. The AddText and AddImage overloads reject missing input
 * and turn the text, or a clone of the image, into a FrameSequence through ElementFactory2.Create.
 * They then pass that element to DrawWithBounds, as the AddElement overloads do with an element
 * the caller already has. Every Add method returns the FrameSequence that DrawWithBounds returns.
 */
using System;
using System.IO;
using DradaVexPdf;
using LanriVia;
using System.Drawing;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer : BezierDrawer , IRenderable
    {
        #region public methods

        #region Drawing methods

        /// <summary>
        /// Forwards directly to DrawEllipseBounded with no context and an empty bounds rectangle,
        /// keeping the caller's dx and dy unchanged.
        /// </summary>
        public void DrawStringAt(float x, float y, float width, float dx, float dy)
        {
            // build the center point
            PointF pointF = new PointF(x, y);
            DrawEllipseBounded(pointF, width, dx, dy, null, RectangleF.Empty);
        }

        /// <summary>
        /// Same as DrawStringAt, but the given context reaches DrawEllipseBounded; a null context
        /// behaves exactly like DrawStringAt.
        /// </summary>
        public void DrawStringAtStyled(float x, float y, float width, float dx, float dy, RenderContext context)
        {
            // build the center point
            PointF pointF = new PointF(x, y);
            DrawEllipseBounded(pointF, width, dx, dy, context, RectangleF.Empty);
        }

        /// <summary>
        /// The fullest DrawString form that takes x and y, and the one every point-based overload
        /// reaches, always with dx and dy set to 0.
        /// </summary>
        public void DrawStringInRect(float x, float y, float width, float dx, float dy, RenderContext context, RectangleF bounds)
        {
            // build the center point
            PointF pointF = new PointF(x, y);
            DrawEllipseBounded(pointF, width, dx, dy, context, bounds);
        }

        /// <summary>
        /// Takes three hops before drawing: DrawStringXyWidth, then DrawStringAtPointInRect, then
        /// DrawStringInRect. For example, location (10, 20) with width 5 ends as
        /// DrawEllipseBounded((10, 20), 5, 0, 0, null, RectangleF.Empty).
        /// </summary>
        public void DrawStringAtPointWidth(PointF location, float width)
        {
            // invoke coordinates version
            DrawStringXyWidth(location.X, location.Y, width);
        }

        public void DrawStringAtPointStyled(PointF location, float width, RenderContext context)
        {
            // invoke bounded version
            DrawStringAtPointInRect(location, width, context, RectangleF.Empty);
        }

        /// <summary>
        /// Unpacks the point again because DrawStringInRect takes separate coordinates; there is no
        /// point-based overload that accepts dx or dy.
        /// </summary>
        public void DrawStringAtPointInRect(PointF location, float width, RenderContext context, RectangleF bounds)
        {
            // invoke coordinates version
            DrawStringInRect(location.X, location.Y, width, 0.0f, 0.0f, context, bounds);
        }

        /// <summary>
        /// Packs x and y into a point only to have DrawStringAtPointInRect split it again, so this
        /// path and DrawStringAt with dx = dy = 0 reach the same DrawEllipseBounded call.
        /// </summary>
        public void DrawStringXyWidth(float x, float y, float width)
        {
            // build the center point
            PointF pointF = new PointF(x, y);
            DrawStringAtPointInRect(pointF, width, null, RectangleF.Empty);
        }

        public void DrawStringXyStyled(float x, float y, float width, RenderContext context)
        {
            // build the center point
            PointF pointF = new PointF(x, y);
            DrawStringAtPointInRect(pointF, width, context, RectangleF.Empty);
        }

        /// <summary>
        /// Equivalent to DrawStringInRect(x, y, width, 0, 0, context, bounds), reached through
        /// DrawStringAtPointInRect.
        /// </summary>
        public void DrawStringXyStyledInRect(float x, float y, float width, RenderContext context, RectangleF bounds)
        {
            // build the center point
            PointF pointF = new PointF(x, y);
            DrawStringAtPointInRect(pointF, width, context, bounds);
        }

        #endregion

        #region DrawText
         
        /// <summary>
        /// Places text with no size, context or bounds, using SizeF.Empty, null and
        /// RectangleF.Empty as the values for the omitted arguments.
        /// </summary>
        public FrameSequence AddText(PointF location, string text)
        {
            // Each text overload checks its input itself before calling AddTextCore. Because this
            // check runs first, the exception message comes from this method's DecodeString
            // argument rather than from the one in AddTextCore.
            if (text == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }

            // The == operator on strings compares values, so only a zero-length string is rejected
            // here; whitespace-only text passes through to the element factory.
            if (text == String.Empty)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }

            // invoke Rectangle text draw method
            return AddTextCore(location, text, SizeF.Empty, null, RectangleF.Empty);
        }

        /// <summary>
        /// Differs from AddText only in passing the caller's size to AddTextCore.
        /// </summary>
        public FrameSequence AddTextInSize(PointF location, string text, SizeF size)
        {
            if (text == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }

            if (text == String.Empty)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }

            // invoke Rectangle text draw method
            return AddTextCore(location, text, size, null, RectangleF.Empty);
        }

        /// <summary>
        /// Passes both size and bounds but no context.
        /// </summary>
        public FrameSequence AddTextInSizeRect(PointF location, string text, SizeF size, RectangleF bounds)
        {
            if (text == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }

            if (text == String.Empty)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }

            // invoke Rectangle text draw method
            return AddTextCore(location, text, size, null, bounds);
        }

        /// <summary>
        /// Passes size and context, with RectangleF.Empty as the bounds.
        /// </summary>
        public FrameSequence AddTextInSizeStyled(PointF location, string text, SizeF size, RenderContext context)
        {
            if (text == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }

            if (text == String.Empty)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }

            // invoke Rectangle text draw method
            return AddTextCore(location, text, size, context, RectangleF.Empty);
        }

        /// <summary>
        /// The single path every text overload takes. It validates the text again so that direct
        /// callers get the same null and empty checks, builds the element, and hands it to
        /// DrawWithBounds.
        /// </summary>
        public FrameSequence AddTextCore(PointF location, string text, SizeF size, RenderContext context, RectangleF bounds)
        {
            if (text == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
            }

            if (text == String.Empty)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
            }

            // The cast assumes ElementFactory2.Create returns a FrameSequence for a string; any
            // other result type makes the cast throw an InvalidCastException before anything is
            // drawn.
            FrameSequence element = (FrameSequence)ElementFactory2.Create(text);

            // invoke rectangle version
            return DrawWithBounds(location, element, size, context, bounds);
        }

        /// <summary>
        /// Context without a size or bounds.
        /// </summary>
        public FrameSequence AddTextStyled(PointF location, string text, RenderContext context)
        {
            if (text == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            if (text == String.Empty)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            // invoke Rectangle text draw method
            return AddTextCore(location, text, SizeF.Empty, context, RectangleF.Empty);
        }

        /// <summary>
        /// Context and bounds without a size; SizeF.Empty stands for the size.
        /// </summary>
        public FrameSequence AddTextStyledInRect(PointF location, string text, RenderContext context, RectangleF bounds)
        {
            if (text == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            }

            if (text == String.Empty)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            }

            // invoke Rectangle text draw method
            return AddTextCore(location, text, SizeF.Empty, context, bounds);
        }
        #endregion

        #region DrawImage

        /// <summary>
        /// Image counterpart of AddText. There is no empty check, only a null check, before the
        /// call reaches AddImageCore.
        /// </summary>
        public FrameSequence AddImage(PointF location, Image image)
        {
            if (image == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }

            // invoke rectangle version
            return AddImageCore(location, image, SizeF.Empty, null, RectangleF.Empty);
        }

        public FrameSequence AddImageInSize(PointF location, Image image, SizeF size)
        {
            if (image == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }

            // invoke rectangle version
            return AddImageCore(location, image, size, null, RectangleF.Empty);
        }

        /// <summary>
        /// Size and bounds without a context.
        /// </summary>
        public FrameSequence AddImageInSizeRect(PointF location, Image image, SizeF size, RectangleF bounds)
        {
            if (image == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            }

            // invoke rectangle version
            return AddImageCore(location, image, size, null, bounds);
        }

        public FrameSequence AddImageInSizeStyled(PointF location, Image image, SizeF size, RenderContext context)
        {
            if (image == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }

            // invoke rectangle version
            return AddImageCore(location, image, size, context, RectangleF.Empty);
        }

        /// <summary>
        /// The single path every image overload takes. Unlike AddTextCore, it has only a null
        /// check, since an Image has no empty value to test for.
        /// </summary>
        public FrameSequence AddImageCore(PointF location, Image image, SizeF size, RenderContext context, RectangleF bounds)
        {
            // Checked before Clone is called, because calling Clone on a null image would throw a
            // NullReferenceException instead of this exception.
            if (image == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }

            // use a copy of the image
            FrameSequence element = (FrameSequence)ElementFactory2.Create((Image)image.Clone());

            // invoke rectangle version
            return DrawWithBounds(location, element, size, context, bounds);
        }

        /// <summary>
        /// Context without a size or bounds, forwarded to AddImageCore.
        /// </summary>
        public FrameSequence AddImageStyled(PointF location, Image image, RenderContext context)
        {
            if (image == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            }

            // invoke rectangle version
            return AddImageCore(location, image, SizeF.Empty, context, RectangleF.Empty);
        }

        #endregion

        #region DrawElement

        /// <summary>
        /// Takes an existing FrameSequence and skips ElementFactory2. The same instance goes to
        /// DrawWithBounds without being copied, so the caller and the renderer share it.
        /// </summary>
        public FrameSequence AddElement(PointF location, FrameSequence element)
        {
            if (element == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            }

            // invoke rectangle version
            return DrawWithBounds(location, element, SizeF.Empty, null, RectangleF.Empty);
        }

        /// <summary>
        /// Adds a size to the AddElement call; the context stays null and the bounds stay empty.
        /// </summary>
        public FrameSequence AddElementInSize(PointF location, FrameSequence element, SizeF size)
        {
            if (element == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }

            // invoke rectangle version
            return DrawWithBounds(location, element, size, null, RectangleF.Empty);
        }

        /// <summary>
        /// Size and bounds without a context. No AddElement overload takes a context, so styled
        /// placement of a prebuilt element has to go through DrawWithBounds directly.
        /// </summary>
        public FrameSequence AddElementInSizeRect(PointF location, FrameSequence element, SizeF size, RectangleF bounds)
        {
            if (element == null)
            {
                // throw exception
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }

            // invoke rectangle version
            return DrawWithBounds(location, element, size, null, bounds);
        }
        #endregion

        #endregion
    }
}
