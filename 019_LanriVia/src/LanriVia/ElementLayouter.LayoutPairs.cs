/*
 * Offers several entry points for laying out a pair of templates, one for the first page and one
 * for the pages after it; each throws when either template is null, and all of them end in
 * LayoutCore. The image entry points clone both images and wrap the clones as nodes through
 * ImageNodeFactory. LayoutCore cuts the height of the first-page template into page-sized slices.
 * For each slice it sets the context's page bounds and current page, then raises page-end and text
 * events around ComposeElement. It then resolves the next page and raises a page-start event; if
 * that event's SlotState reports IsVisible, the pages added since are removed and null is
 * returned.
 */
using System;
using System.Drawing;

namespace LanriVia {
    internal partial class ElementLayouter : CanvasContent, IRenderable {
        /// <summary>
        /// Passes no render context, so LayoutCore lays out only the first slice.
        /// </summary>
        public INode LayoutImagePair(PointF textLocation, SizeF boundsSize, System.Drawing.Image firstPageStamp, System.Drawing.Image 
            otherPagesStamp) {
            if(firstPageStamp == null || otherPagesStamp == null) { throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)); }
            return this.LayoutImagesWithParams(textLocation, boundsSize, firstPageStamp, otherPagesStamp, null);
        }

        /// <summary>
        /// SizeF.Empty gives zero width, and the height is then taken from the template's pixel
        /// height.
        /// </summary>
        public INode LayoutElementPair(PointF textLocation, INode firstPageTemplate, INode otherPagesTemplate) {
            if(firstPageTemplate == null || otherPagesTemplate == null) { throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)); }
            return this.LayoutElementsWithParams(textLocation, SizeF.Empty, firstPageTemplate, otherPagesTemplate, null);
        }

        public INode LayoutElementPairInSize(PointF textLocation, SizeF boundsSize, INode firstPageTemplate, 
            INode otherPagesTemplate) {
            if(firstPageTemplate == null || otherPagesTemplate == null) { throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)); }
            return this.LayoutElementsWithParams(textLocation, boundsSize, firstPageTemplate, otherPagesTemplate, null);
        }

        public INode LayoutImagesWithParams(PointF textLocation, SizeF boundsSize, System.Drawing.Image firstPageStamp, 
            System.Drawing.Image otherPagesStamp, RenderContext renderContext) {
            if(firstPageStamp == null || otherPagesStamp == null) { throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)); }
            return this.LayoutClonedImages(textLocation, boundsSize, firstPageStamp, otherPagesStamp, renderContext, 
                RectangleF.Empty);
        }

        public INode LayoutElementsWithParams(PointF textLocation, SizeF boundsSize, INode firstPageTemplate, 
            INode otherPagesTemplate, RenderContext renderContext) {
            if(firstPageTemplate == null || otherPagesTemplate == null) { throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)); }
            return this.LayoutCore(textLocation, boundsSize, firstPageTemplate, otherPagesTemplate, renderContext, 
                RectangleF.Empty);
        }

        public INode LayoutClonedImages(PointF textLocation, SizeF boundsSize, System.Drawing.Image firstPageStamp, 
            System.Drawing.Image otherPagesStamp, RenderContext renderContext, 
            RectangleF boundsRectangle) {
            if(firstPageStamp == null || otherPagesStamp == null) { throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)); }
            // The nodes are built from clones, so the Image objects the caller passed are not the
            // ones wrapped into nodes.
            Image cloneFirstPageStamp = firstPageStamp.Clone() as Image;
            Image cloneOtherPagesStamp = otherPagesStamp.Clone() as Image;

            INode firstPageTemplate = ImageNodeFactory.CreateFromImage(cloneFirstPageStamp);
            INode otherPagesTemplate = ImageNodeFactory.CreateFromImage(cloneOtherPagesStamp);

            return this.LayoutCore(textLocation, boundsSize, firstPageTemplate, otherPagesTemplate, renderContext, boundsRectangle);
        }

        public INode LayoutCore(PointF textLocation, SizeF boundsSize, INode firstPageTemplate, 
            INode otherPagesTemplate, RenderContext renderContext, 
            RectangleF boundsRectangle) {
            if (firstPageTemplate == null || otherPagesTemplate == null) { throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)); }
            // A metafile first-page template returns null without layout or events.
            if (firstPageTemplate.GetIsMetafile()) {
                return null;
            }

            // Without a context, pagingEnabled is false, so LayoutCore returns after the first
            // slice.
            bool pagingEnabled = renderContext != null ? renderContext.GetMultiplePages() : false;
            // The value ComputeAvailableWidth gives at the start Y serves as the height of the
            // first slice.
            float sliceHeight = this.ComputeAvailableWidth(textLocation.Y, renderContext);
            CanvasContent currentLayouter = this;
            BitmapData2 currentState = this.layoutState;
            // When the footer reports IsStroked, every continuation counts as a new page and is
            // passed to ResolvePage as forced.
            bool forceNewPage = renderContext != null && renderContext.GetFooter() != null
                ? renderContext.GetFooter().IsStroked : false;
            float offset = 0f;
            float totalHeight;
            // An explicit positive height wins; otherwise the template's pixel height is converted
            // from pixels into this layouter's ScaleMode units.
            if (boundsSize.Height > 0f) {
                totalHeight = boundsSize.Height;
            } else {
                totalHeight = PdfHelper.ConvertUnits((float)firstPageTemplate.GetPixelHeight(), DpiSettings.Pixel, this.ScaleMode);
            }
            // Without a context this stays true, yet pagingEnabled still stops the layout after
            // the first slice.
            bool continueOnNextPages = true;
            if (renderContext != null) {
                continueOnNextPages = renderContext.GetMultiplePages();
                if (!renderContext.GetMultiplePages()) {
                    continueOnNextPages = false;
                }
            }
            // Counts the pages before the start event, so any pages added after this point can be
            // removed.
            int pageCount = pageState.Pages.Count;
            if (currentState is CanvasContext) {
                int startPageIndex = pageState.Pages.IndexOf(currentState as CanvasContext);
                SlotState startState = new SlotState(false, startPageIndex, pageState);
                if (renderContext != null && renderContext.GetBackground() != null) {
                    renderContext.GetBackground().RaisePageStart(startState);
                }
                // If the start SlotState reports IsVisible, the pages beyond the earlier count are
                // removed and null is returned before anything is laid out.
                if (startState.IsVisible()) {
                    int removeIndex = pageCount;
                    while (removeIndex < pageState.Pages.Count) {
                        pageState.Pages.Remove(pageState.Pages[removeIndex]);
                    }
                    return null;
                }
            }

            int pageIndex = -1;
            RectangleF boundsRect = RectangleF.Empty;
            bool firstSlice = true;
            // Each iteration composes one slice on one page.
            while (offset < totalHeight) {
                ElementLayouter layouter = currentLayouter as ElementLayouter;
                float height = Math.Min(sliceHeight, totalHeight - offset);
                // The first slice sits at textLocation, and later slices sit at the top of their
                // page at the same X; the width comes from boundsSize and is zero for callers that
                // pass SizeF.Empty.
                var rect = new RectangleF(firstSlice ? textLocation : new PointF(textLocation.X, 0f), new SizeF(boundsSize.Width, height));

                // For clipped multi-page contexts, the bounds rectangle given to ComposeElement is
                // replaced by the current slice.
                if (renderContext != null &&
                    renderContext.GetIsClipped() &&
                    !!renderContext.GetMultiplePages()) {
                    boundsRectangle = rect;
                }

                boundsRect = rect;
                if (currentState is CanvasContext) {
                    pageIndex = pageState.Pages.IndexOf(currentState as CanvasContext);
                }

                if (renderContext != null) {
                    renderContext.SetPageBounds(boundsRect);
                    renderContext.SetCurrentPage(pageIndex);
                }

                CanvasBand band = new CanvasBand(pageIndex, boundsRect, -1, pageState);
                if (renderContext != null && renderContext.GetBackground() != null) {
                    renderContext.GetBackground().RaisePageEnd(band);
                }

                // Every slice gets both templates and the same bounds size; only textLocation.Y
                // changes between slices.
                layouter.ComposeElement(textLocation, boundsSize, firstPageTemplate, otherPagesTemplate, renderContext, boundsRectangle);

                CanvasSlot slot = new CanvasSlot(pageIndex, boundsRect, -1, pageState);
                if (renderContext != null && renderContext.GetBackground() != null) {
                    renderContext.GetBackground().RaiseText(slot);
                }

                // Stops after one slice when continuation is off or when this layouter's own
                // layoutState is not a CanvasContext.
                if (!continueOnNextPages || !(this.layoutState is CanvasContext)) {
                    return firstPageTemplate;
                }
                // offset advances by the full slice height; the check below returns once it
                // reaches totalHeight.
                offset += sliceHeight;
                if (!pagingEnabled || !(offset < totalHeight)) {
                    return firstPageTemplate;
                }

                // A page counts as new when forced, or when the next index lies past the last
                // existing page. Example: 3 pages with the current one at index 2 give next index
                // 3 > 2, so the page is new.
                bool isNewPage = false;
                pageCount = pageState.Pages.Count;
                if (currentState is CanvasContext) {
                    int nextPageIndex = pageState.Pages.IndexOf(currentState as CanvasContext) + 1;
                    isNewPage = forceNewPage || nextPageIndex > pageCount - 1;
                }

                currentState = this.ResolvePage(currentState, forceNewPage);
                int resolvedPageIndex = currentState is CanvasContext ? pageState.Pages.IndexOf(currentState as CanvasContext) : -1;
                SlotState slotState = new SlotState(isNewPage, resolvedPageIndex, pageState);
                if (renderContext != null && renderContext.GetBackground() != null) {
                    renderContext.GetBackground().RaisePageStart(slotState);
                }
                // If the page-start SlotState reports IsVisible, pages are removed from the larger
                // of the resolved index and the page count taken before resolving. Example:
                // pageCount 3 and a resolved index of 3 remove the page just added.
                if (slotState.IsVisible()) {
                    int removeIndex = Math.Max(resolvedPageIndex, pageCount);
                    while (removeIndex < pageState.Pages.Count) {
                        pageState.Pages.Remove(pageState.Pages[removeIndex]);
                    }
                    return null;
                }

                // A negative Y draws the template shifted up by the height already placed.
                // Example: an offset of 700 draws it at -700, so the next slice starts at the page
                // top.
                textLocation.Y = -offset;
                // Later slices use the space of the new page measured from its top.
                sliceHeight = currentState.GetPainter().ComputeAvailableWidth(0f, renderContext);
                currentLayouter = currentState.GetPainter();
                firstSlice = false;
            }

            // Reached only when the loop ends without one of its returns firing, for example when
            // totalHeight is zero or less.
            return firstPageTemplate;
        }
    }
}
