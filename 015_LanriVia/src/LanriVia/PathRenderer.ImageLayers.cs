/*
 * Draws an image, or fills a brush rectangle, onto this renderer's page output, choosing a
 * strategy from the call's flags, the canvas state and a packed operation code. Constant-alpha or
 * indexed drawing is tried first, then a masked draw. If neither takes the draw, the operation
 * value picks a copy, screen, multiply, brush-fill or no-op branch, and any other value draws the
 * image with the pending opacity or fills a solid brush. Each draw goes to segment targets in
 * outline mode or to the current section otherwise, then to every body element and dash target,
 * all sharing one render context.
 */
using System;
using System.Drawing;

namespace LanriVia
{
    internal partial class PathRenderer : PageElementBase
    {
        #region Methods
        /// <summary>
        /// When alphaBlend is set, bits 16–23 of operation become an opacity percentage and bits
        /// 24–31 choose between a constant-opacity draw and indexed conversion. Otherwise operation
        /// is read whole as a BlendMode. srcRect is used only by the SourceCopy branch, and brush
        /// only by the PatternCopy branch and the final solid-brush fill.
        /// </summary>
        public void DrawImageLayers(Image image, Brush brush, RectangleF destRect, RectangleF srcRect, uint operation, bool alphaBlend, Bitmap mask, bool maskFlag)
        {
            // A zero, negative or NaN width or height ends the call before anything renders,
            // because NaN > 0 is false. The canvas-state opacity is then left untaken for the next
            // call.
            if (!(destRect.Width > 0f))
            {
                return;
            }
            if (!(destRect.Height > 0f))
            {
                return;
            }

            // Pending elements are rendered first, so this image or fill is emitted after whatever
            // was queued earlier.
            this.RenderElements();

            // Defaults when there is no canvas state: full opacity (100 percent), with both the
            // indexed and the masked image paths permitted.
            int opacity = 100;
            bool allowIndexed = true;
            bool allowMask = true;

            if (this.canvasState != null)
            {
                // The opacity is read and then reset, so it applies to this call only; a later
                // call sees the reset value unless it is set again.
                opacity = this.canvasState.TakeOpacity();
                this.canvasState.ResetOpacity();
                allowIndexed = this.canvasState.AllowIndexedImages();
                allowMask = this.canvasState.AllowMaskedImages();
            }

            // The indexed conversion path is turned off when the canvas lacks transparency support
            // or targets the PdfA or PdfX standard, whatever the canvas state allowed.
            if (!this.Canvas().SupportsTransparency() || this.Canvas().GetStandard() == IPageBox.PdfA || this.Canvas().GetStandard() == IPageBox.PdfX)
            {
                allowIndexed = false;
            }

            // The alpha and mask paths set this once they take the draw. While it stays false,
            // control falls through to the operation switch below.
            bool handled = false;

            if (image != null)
            {
                // The alpha path has priority: when alphaBlend is set, the mask argument is
                // ignored even if it is non-null.
                if (alphaBlend)
                {
                    // The context comes from the first segment target in outline mode, or from the
                    // current section otherwise. In outline mode with no segments it stays null,
                    // the whole alpha path is skipped and handled stays false.
                    IRenderContext alphaContext = null;
                    if (this.isOutlineOnly)
                    {
                        if (this.segments != null && this.segments.Length != 0)
                        {
                            alphaContext = this.segments[0].Target().CreateContext();
                        }
                    }
                    else
                    {
                        alphaContext = this.CurrentSection().CreateContext();
                    }

                    if (alphaContext != null)
                    {
                        // The context is activated before any opacity or draw call uses it. The
                        // same context object is then passed to every target.
                        alphaContext.SetCanvasState(CanvasState.Active);
                        // Extracts bits 16–23; for example, operation 0x00800000 gives 0x80, which
                        // is 128.
                        uint constantAlpha = operation >> 16 & 255u;

                        // Any mode byte other than 1 takes the constant-opacity draw. A value of 1
                        // tries indexed conversion when allowed, and otherwise only calls
                        // PrepareImage.
                        if ((operation >> 24 & 255u) != 1u)
                        {
                            // Scaling to a percentage truncates: 128 gives 12800 / 255 = 50, 255
                            // gives 100 and 0 gives 0. The canvas-state opacity taken above is not
                            // used on this path.
                            int alphaOpacity = (int)(constantAlpha * 100u / 255u);
                            // At exactly 100 the context gets no document attachment and no
                            // ExtGState opacity.
                            if (alphaOpacity != 100)
                            {
                                alphaContext.AttachDocument(this.Canvas().GetDocument());
                                alphaContext.ExtGState().SetOpacity(alphaOpacity);
                            }

                            // The image goes first to the segment targets in outline mode, or to
                            // the current section otherwise.
                            if (this.isOutlineOnly)
                            {
                                if (this.segments != null && this.segments.Length != 0)
                                {
                                    for (int i = 0; i < this.segments.Length; i++)
                                    {
                                        this.segments[i].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), alphaContext);
                                    }
                                }
                            }
                            else
                            {
                                this.CurrentSection().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), alphaContext);
                            }

                            // Body elements and dashes are drawn in both outline and normal mode.
                            // A null array is skipped and an empty one draws nothing.
                            if (this.bodyElements != null)
                            {
                                for (int j = 0; j < this.bodyElements.Length; j++)
                                {
                                    this.bodyElements[j].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), alphaContext);
                                }
                            }

                            if (this.dashes != null)
                            {
                                for (int k = 0; k < this.dashes.Length; k++)
                                {
                                    this.dashes[k].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), alphaContext);
                                }
                            }

                            // Done is marked only after every target has drawn. An exception in
                            // this branch is not caught, so it leaves DrawImageLayers instead of
                            // falling back to the switch.
                            handled = true;
                        }
                        else if (allowIndexed)
                        {
                            try
                            {
                                // A non-null result is drawn as an indexed image together with the
                                // original image. A null result falls back to a plain draw using
                                // the canvas-state opacity.
                                Bitmap indexed = this.ConvertToIndexed8bpp(image);
                                handled = true;
                                if (indexed != null)
                                {
                                    if (this.isOutlineOnly)
                                    {
                                        if (this.segments != null && this.segments.Length != 0)
                                        {
                                            for (int i = 0; i < this.segments.Length; i++)
                                            {
                                                this.segments[i].Target().DrawIndexedImage(destRect.Location, new SizeF(destRect.Width, destRect.Height), image, indexed, alphaContext);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        this.CurrentSection().DrawIndexedImage(destRect.Location, new SizeF(destRect.Width, destRect.Height), image, indexed, alphaContext);
                                    }

                                    if (this.bodyElements != null)
                                    {
                                        for (int j = 0; j < this.bodyElements.Length; j++)
                                        {
                                            this.bodyElements[j].Target().DrawIndexedImage(destRect.Location, new SizeF(destRect.Width, destRect.Height), image, indexed, alphaContext);
                                        }
                                    }

                                    if (this.dashes != null)
                                    {
                                        for (int k = 0; k < this.dashes.Length; k++)
                                        {
                                            this.dashes[k].Target().DrawIndexedImage(destRect.Location, new SizeF(destRect.Width, destRect.Height), image, indexed, alphaContext);
                                        }
                                    }
                                }
                                else
                                {
                                    // In the null-result fallback a fresh context is created
                                    // rather than reusing alphaContext. It carries the
                                    // canvas-state opacity, not the operation's alpha.
                                    IRenderContext fallbackContext = null;
                                    if (this.isOutlineOnly)
                                    {
                                        if (this.segments != null && this.segments.Length != 0)
                                        {
                                            fallbackContext = this.segments[0].Target().CreateContext();
                                        }
                                    }
                                    else
                                    {
                                        fallbackContext = this.CurrentSection().CreateContext();
                                    }

                                    if (fallbackContext != null)
                                    {
                                        fallbackContext.SetCanvasState(CanvasState.Active);
                                        // Same rule as the alpha path: an opacity of exactly 100
                                        // attaches nothing.
                                        if (opacity != 100)
                                        {
                                            fallbackContext.AttachDocument(this.Canvas().GetDocument());
                                            fallbackContext.ExtGState().SetOpacity(opacity);
                                        }

                                        if (this.isOutlineOnly)
                                        {
                                            if (this.segments != null && this.segments.Length != 0)
                                            {
                                                for (int i = 0; i < this.segments.Length; i++)
                                                {
                                                    this.segments[i].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), fallbackContext);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            this.CurrentSection().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), fallbackContext);
                                        }

                                        if (this.bodyElements != null)
                                        {
                                            for (int j = 0; j < this.bodyElements.Length; j++)
                                            {
                                                this.bodyElements[j].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), fallbackContext);
                                            }
                                        }

                                        if (this.dashes != null)
                                        {
                                            for (int k = 0; k < this.dashes.Length; k++)
                                            {
                                                this.dashes[k].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), fallbackContext);
                                            }
                                        }
                                    }
                                }

                                // An exception during the conversion leaves handled false, so the
                                // raster operation code below makes a second attempt.
                                handled = true;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                // Only prepares the image; nothing is drawn here and handled stays
                                // false. The switch below, given the whole operation value,
                                // therefore decides what is drawn. Any exception from preparation
                                // is swallowed.
                                this.PrepareImage(image);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                else if (mask != null && allowMask)
                {
                    // Reached only when alphaBlend is false, a mask is supplied and the canvas
                    // state permits masks. The context is chosen as on the alpha path, and a null
                    // context leaves handled false.
                    IRenderContext maskContext = null;
                    if (this.isOutlineOnly)
                    {
                        if (this.segments != null && this.segments.Length != 0)
                        {
                            maskContext = this.segments[0].Target().CreateContext();
                        }
                    }
                    else
                    {
                        maskContext = this.CurrentSection().CreateContext();
                    }

                    if (maskContext != null)
                    {
                        maskContext.SetCanvasState(CanvasState.Active);
                        try
                        {
                            handled = true;
                            // Every target receives the same mask, maskFlag and an empty source
                            // rectangle; srcRect plays no part on this path.
                            if (this.isOutlineOnly)
                            {
                                if (this.segments != null && this.segments.Length != 0)
                                {
                                    for (int i = 0; i < this.segments.Length; i++)
                                    {
                                        this.segments[i].Target().DrawMaskedImage(destRect.Location, new SizeF(destRect.Width, destRect.Height), image, mask, maskContext, RectangleF.Empty, maskFlag);
                                    }
                                }
                            }
                            else
                            {
                                this.CurrentSection().DrawMaskedImage(destRect.Location, new SizeF(destRect.Width, destRect.Height), image, mask, maskContext, RectangleF.Empty, maskFlag);
                            }

                            if (this.bodyElements != null)
                            {
                                for (int j = 0; j < this.bodyElements.Length; j++)
                                {
                                    this.bodyElements[j].Target().DrawMaskedImage(destRect.Location, new SizeF(destRect.Width, destRect.Height), image, mask, maskContext, RectangleF.Empty, maskFlag);
                                }
                            }

                            if (this.dashes != null)
                            {
                                for (int k = 0; k < this.dashes.Length; k++)
                                {
                                    this.dashes[k].Target().DrawMaskedImage(destRect.Location, new SizeF(destRect.Width, destRect.Height), image, mask, maskContext, RectangleF.Empty, maskFlag);
                                }
                            }

                            // handled is set before drawing, so a target that throws partway
                            // through the loop does not make the switch below draw it again.
                            handled = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            // Without an image, or when neither the alpha nor the mask path took the draw, the
            // operation value decides below what happens.
            if (handled)
            {
                return;
            }

            // The full 32-bit operation is cast, so a value with non-zero upper bytes matches a
            // case only if a BlendMode member has exactly that value. Unmatched values fall
            // through to the generic draw after the switch.
            switch ((BlendMode)operation)
            {
                // Plain copy is the only branch that uses srcRect to select the source region.
                // With a null image the call does nothing.
                case BlendMode.SourceCopy:
                    if (image != null)
                    {
                        this.DrawImageRect(image, destRect, srcRect, GraphicsUnit.Pixel);
                    }
                    return;

                // Draws on a fresh context with the Screen blend mode, and the canvas-state
                // opacity is not applied. A null image or a null context ends the call without
                // drawing.
                case BlendMode.SourcePaint:
                    {
                        if (image == null)
                        {
                            return;
                        }

                        IRenderContext screenContext = null;
                        if (this.isOutlineOnly)
                        {
                            if (this.segments != null && this.segments.Length != 0)
                            {
                                screenContext = this.segments[0].Target().CreateContext();
                            }
                        }
                        else
                        {
                            screenContext = this.CurrentSection().CreateContext();
                        }

                        if (screenContext == null)
                        {
                            return;
                        }

                        // Unlike the opacity paths, the document is attached unconditionally here,
                        // before the ExtGState blend mode is set.
                        screenContext.AttachDocument(this.Canvas().GetDocument());
                        screenContext.ExtGState().SetBlendMode(BlendingModeCode.Screen);
                        screenContext.SetCanvasState(CanvasState.Active);

                        if (this.isOutlineOnly)
                        {
                            if (this.segments != null && this.segments.Length != 0)
                            {
                                for (int i = 0; i < this.segments.Length; i++)
                                {
                                    this.segments[i].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), screenContext);
                                }
                            }
                        }
                        else
                        {
                            this.CurrentSection().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), screenContext);
                        }

                        if (this.bodyElements != null)
                        {
                            for (int j = 0; j < this.bodyElements.Length; j++)
                            {
                                this.bodyElements[j].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), screenContext);
                            }
                        }

                        if (this.dashes != null)
                        {
                            for (int k = 0; k < this.dashes.Length; k++)
                            {
                                this.dashes[k].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), screenContext);
                            }
                        }
                        return;
                    }

                // Same sequence as SourcePaint, but the context uses the Multiply blend mode.
                case BlendMode.SourceAnd:
                    {
                        if (image == null)
                        {
                            return;
                        }

                        IRenderContext multiplyContext = null;
                        if (this.isOutlineOnly)
                        {
                            if (this.segments != null && this.segments.Length != 0)
                            {
                                multiplyContext = this.segments[0].Target().CreateContext();
                            }
                        }
                        else
                        {
                            multiplyContext = this.CurrentSection().CreateContext();
                        }

                        if (multiplyContext == null)
                        {
                            return;
                        }

                        multiplyContext.AttachDocument(this.Canvas().GetDocument());
                        multiplyContext.ExtGState().SetBlendMode(BlendingModeCode.Multiply);
                        multiplyContext.SetCanvasState(CanvasState.Active);

                        if (this.isOutlineOnly)
                        {
                            if (this.segments != null && this.segments.Length != 0)
                            {
                                for (int i = 0; i < this.segments.Length; i++)
                                {
                                    this.segments[i].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), multiplyContext);
                                }
                            }
                        }
                        else
                        {
                            this.CurrentSection().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), multiplyContext);
                        }

                        if (this.bodyElements != null)
                        {
                            for (int j = 0; j < this.bodyElements.Length; j++)
                            {
                                this.bodyElements[j].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), multiplyContext);
                            }
                        }

                        if (this.dashes != null)
                        {
                            for (int k = 0; k < this.dashes.Length; k++)
                            {
                                this.dashes[k].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), multiplyContext);
                            }
                        }
                        return;
                    }

                case BlendMode.PatternCopy:
                    {
                        // A missing canvas state permits both full-page fills and brush fills.
                        bool fillFullPage = this.canvasState != null ? this.canvasState.AllowFullPageFill() : true;
                        bool fillEnabled = this.canvasState != null ? this.canvasState.AllowBrushFill() : true;
                        bool coversPage = false;

                        if (this.isOutlineOnly)
                        {
                            // In outline mode a missing canvas state counts as not covering.
                            // The comparison is against the clip bounds in whole units
                            // after truncation.
                            if (this.canvasState != null && this.canvasState.GetClip() != null)
                            {
                                // Truncation compares whole units; for example, a destRect width
                                // of 300.9 becomes 300 and matches clip bounds 300 wide.
                                coversPage = (int)destRect.Width == this.canvasState.GetClip().Bounds.Width
                                    && (int)destRect.Height == this.canvasState.GetClip().Bounds.Height;
                            }
                        }
                        else
                        {
                            // Outside outline mode, coverage compares truncated sizes. For
                            // example, a 612.7 by 792.2 rect on a 612 by 792 page gives 612 and
                            // 792 on both sides, so it counts as covering.
                            SizeF pageSize = this.CurrentSection().GetPage().GetSize();
                            coversPage = (int)destRect.Width == (int)pageSize.Width
                                && (int)destRect.Height == (int)pageSize.Height;
                        }

                        // The brush fills unless brush fills are disabled, or unless the rect
                        // covers the page while full-page fills are disallowed. The image, if any,
                        // is not drawn in this branch.
                        if ((fillFullPage || !coversPage) && fillEnabled)
                        {
                            this.FillRectangles(brush, new RectangleF[] { destRect });
                        }
                        return;
                    }

                // The destination stays unchanged, so nothing is drawn and the call ends.
                case BlendMode.DestinationCopy:
                    return;
            }

            // Generic draw for unmatched operations: the image is drawn with the canvas-state
            // opacity, in the same way as the indexed fallback.
            if (image != null)
            {
                IRenderContext context = null;
                if (this.isOutlineOnly)
                {
                    if (this.segments != null && this.segments.Length != 0)
                    {
                        context = this.segments[0].Target().CreateContext();
                    }
                }
                else
                {
                    context = this.CurrentSection().CreateContext();
                }

                // A null context ends the call, so it never falls through to the brush fill below.
                if (context == null)
                {
                    return;
                }

                context.SetCanvasState(CanvasState.Active);
                if (opacity != 100)
                {
                    context.AttachDocument(this.Canvas().GetDocument());
                    context.ExtGState().SetOpacity(opacity);
                }

                if (this.isOutlineOnly)
                {
                    if (this.segments != null && this.segments.Length != 0)
                    {
                        for (int i = 0; i < this.segments.Length; i++)
                        {
                            this.segments[i].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), context);
                        }
                    }
                }
                else
                {
                    this.CurrentSection().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), context);
                }

                if (this.bodyElements != null)
                {
                    for (int j = 0; j < this.bodyElements.Length; j++)
                    {
                        this.bodyElements[j].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), context);
                    }
                }

                if (this.dashes != null)
                {
                    for (int k = 0; k < this.dashes.Length; k++)
                    {
                        this.dashes[k].Target().DrawImage(destRect.Location, image, new SizeF(destRect.Width, destRect.Height), context);
                    }
                }
                return;
            }

            // Without an image only a SolidBrush is filled. Any other brush type, or a null brush,
            // ends the call.
            if (!(brush is SolidBrush))
            {
                return;
            }

            // A missing canvas state allows the fill, as in the PatternCopy branch.
            bool brushFillEnabled = this.canvasState != null ? this.canvasState.AllowBrushFill() : true;
            if (!brushFillEnabled)
            {
                return;
            }

            IRenderContext brushContext = PdfElementFactory.CreateBrushElement(this, brush);
            // An ExtGState opacity of 0 is fully transparent, so the fill is skipped. A null
            // element or a null ExtGState still proceeds, and the element is passed to every
            // target as is.
            if (brushContext != null && brushContext.ExtGState() != null && brushContext.ExtGState().GetOpacity() == 0)
            {
                return;
            }

            // Each target receives the same rectangle, brush element and this renderer's element
            // bounds, in the same target order as the image draws.
            if (this.isOutlineOnly)
            {
                if (this.segments != null && this.segments.Length != 0)
                {
                    for (int i = 0; i < this.segments.Length; i++)
                    {
                        this.segments[i].Target().FillRectangle(destRect, brushContext, this.ElementBounds());
                    }
                }
            }
            else
            {
                this.CurrentSection().FillRectangle(destRect, brushContext, this.ElementBounds());
            }

            if (this.bodyElements != null)
            {
                for (int j = 0; j < this.bodyElements.Length; j++)
                {
                    this.bodyElements[j].Target().FillRectangle(destRect, brushContext, this.ElementBounds());
                }
            }

            if (this.dashes != null)
            {
                for (int k = 0; k < this.dashes.Length; k++)
                {
                    this.dashes[k].Target().FillRectangle(destRect, brushContext, this.ElementBounds());
                }
            }
        }
        #endregion
    }
}
