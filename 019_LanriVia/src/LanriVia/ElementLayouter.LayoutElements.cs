/*
 * Lays out a run of elements down one or more pages, with every height scaled by the factor that
 * fits the first element into the given width. Before the main pass it pre-renders canvas layers
 * and images, turns header shapes into clip regions, and, when validation is on, asks LayoutLines
 * for page break positions. The main loop then cuts each element into chunks, one per page, either
 * where page space ends or at the next break position. For each chunk it raises background events,
 * renders the chunk and runs the Emit and Layout passes, then moves to the next page through
 * WrapPage. The running state shared by all chunks is consumed, breakIndex, pageSlot, position and
 * the current page and layouter. The last chunk's bounds, its page index and one rectangle per
 * page slot come back through out parameters, and both return paths return null.
 */
namespace LanriVia {
    internal partial class ElementLayouter : CanvasContent, IRenderable {
        /// <summary>
        /// sizes must have an entry for every element, and sizes[0].Width must be non-zero because
        /// it sets the scale for all elements; a negative heightLimit means no height limit.
        /// </summary>
        public INode LayoutElements(System.Drawing.PointF position, INode[] elements, System.Drawing.Size[] sizes, float width, float heightLimit, float contentWidth, RenderContext context, System.Drawing.RectangleF bounds, out int pageIndex, out System.Drawing.RectangleF lastBounds, out System.Drawing.RectangleF[] pageBounds) {
            // The outputs are set before the empty check, so a call with no elements reports
            // pageIndex -1, empty bounds and null pageBounds.
            pageIndex = -1;
            lastBounds = System.Drawing.RectangleF.Empty;
            pageBounds = null;
            // Holds the page index of the previous chunk, so that a page-end event is raised only
            // when a chunk lands on a different page.
            int lastPageIndex = -1;
            if (elements == null || elements.Length == 0) {
                return null;
            }

            // layouter and page start on this instance and its layoutState, and are replaced each
            // time the layout wraps onto a new page.
            CanvasContent layouter = this;
            BitmapData2 page = this.layoutState;
            double[] breakPositions = new double[0];
            // Receives from LayoutLines the indices of break positions that were moved up to avoid
            // cutting a text fragment.
            System.Collections.ArrayList shortenedBreaks = new System.Collections.ArrayList();
            double scale = 1d;
            double scaleX = 1d;
            // The first element alone decides canvas mode, and with it repeat mode, for the whole
            // set.
            bool isCanvas = elements[0].GetIsMetafile();
            bool repeat = isCanvas && context.GetValidationState().RepeatCanvas;
            bool keepTogether = context.GetValidationState().KeepTogether;
            float topMargin = context.GetTopPadding();
            float bottomMargin = context.GetBottomPadding();
            // Example: width 600 and sizes[0].Width 800 give a scale of 0.75, so an element 1000
            // high takes 750 units on the page; later elements use this same factor.
            scale = scaleX = width / sizes[0].Width;

            // totalHeight is in scaled page units; it is divided by scale again when passed to
            // LayoutLines.
            double totalHeight = 0d;
            for (int i = 0; i < elements.Length; i++) {
                totalHeight += sizes[i].Height * scale;
            }

            // In repeat mode each element's canvas layer is rendered first, with the context's
            // vertical offset advanced by the unscaled height so that each layer sees its own
            // source position.
            if (repeat) {
                context.SetVerticalOffset(0);
                for (int i = 0; i < elements.Length; i++) {
                    INode element = elements[i];
                    this.RenderCanvasLayer(element, context, bounds);
                    context.SetVerticalOffset(context.GetVerticalOffset() + sizes[i].Height);
                }
            }

            // PlaceImages fills these tables in canvas mode, and ArrangeLines reads them for every
            // chunk; outside canvas mode they stay empty.
            System.Collections.Hashtable imageMap = new System.Collections.Hashtable();
            System.Collections.Hashtable imageSizes = new System.Collections.Hashtable();
            if (isCanvas) {
                this.PlaceImages(context, elements, sizes, repeat, imageMap, imageSizes);
            }

            // Header shapes become clip regions in the context's margins; LayoutLine skips anchors
            // that hit these margins unless live excluded elements are on.
            if (isCanvas && context.GetHeader() != null) {
                foreach (BoundsWrapper region in context.GetHeader().Shapes) {
                    ClipRegion clip = new ClipRegion(region.Bounds);
                    context.GetMargins().Add(clip);
                }
            }

            // Outside repeat mode, canvas elements are pre-drawn page by page, using the same
            // unscaled offset stepping as the repeat pass.
            if (!repeat && elements[0].GetIsMetafile()) {
                context.SetVerticalOffset(0);
                for (int i = 0; i < elements.Length; i++) {
                    INode element = elements[i];
                    (layouter as ElementLayouter).DrawPageElement(element, sizes[i], context, bounds);
                    context.SetVerticalOffset(context.GetVerticalOffset() + sizes[i].Height);
                }
            }

            // firstPageIndex stays -1 when the layout state is not a CanvasContext page.
            int firstPageIndex = -1;
            if (page is CanvasContext) {
                firstPageIndex = this.pageState.Pages.IndexOf(page as CanvasContext);
            }

            // wrapText goes to EmitTextRuns and wrapLines goes to LayoutLine, which returns at
            // once when that flag is true, so under Cmyk or Gray no link rectangles or run anchors
            // are placed.
            bool wrapText = this.pageState.ColorSpace() == ColorSpaceKind.Rgb || this.pageState.ColorSpace() == ColorSpaceKind.Cmyk || this.pageState.ColorSpace() == ColorSpaceKind.Gray;
            bool wrapLines = this.pageState.ColorSpace() == ColorSpaceKind.Cmyk || this.pageState.ColorSpace() == ColorSpaceKind.Gray;
            // This is the page count before layout; the trimming step after the loop never removes
            // pages below this index.
            int initialPageCount = this.pageState.Pages.Count;
            ElementState[] states = null;
            int stateLimit = -1;
            // Break positions are computed only with validation on, keep-together off and a
            // CanvasContext page; otherwise the array stays empty and chunks are cut by available
            // space alone. Dividing by scale hands LayoutLines unscaled content units.
            if (context.GetValidationEnabled() && !keepTogether && page is CanvasContext) {
                breakPositions = this.LayoutLines(context, scale, position.Y / scale, page as CanvasContext, firstPageIndex, context.GetValidationState(), shortenedBreaks, totalHeight / scale, isCanvas, isCanvas, out states, out stateLimit);
            }

            // Converts the breaks back to page units. Example: a break at 400 with scale 0.75
            // becomes 300.
            if (scale != 1d) {
                for (int i = 0; i < breakPositions.Length; i++) {
                    breakPositions[i] = breakPositions[i] * scale;
                }
            }

            // Example: a totalHeight of 1500 with heightLimit 1000 lays out 1000 units, while
            // heightLimit -1 lays out all 1500.
            double maxHeight = heightLimit < 0f ? totalHeight : System.Math.Min(totalHeight, (double)heightLimit);

            // consumed is the scaled height laid out across all elements so far. offset sums the
            // heights of finished elements for the Emit passes. pageSlot counts page wraps, and
            // pageCount counts the pages used, starting with the current one.
            double consumed = 0d;
            int breakIndex = 0;
            double offset = 0d;
            bool limitReached = false;
            bool stopped = false;
            int pageSlot = 0;
            int pageCount = 1;
            bool breakBefore = true;
            bool breakAfter = true;
            // Both break flags are the inverse of the same GetAvoidImageBreak setting and are
            // consumed only by ArrangeLines.
            if (context != null) {
                breakBefore = !context.GetAvoidImageBreak();
                breakAfter = !context.GetAvoidImageBreak();
            }

            // slotBounds holds one rectangle per pageSlot and becomes pageBounds; clipStack
            // carries state between successive EmitClippedRuns calls.
            System.Collections.ArrayList slotBounds = new System.Collections.ArrayList();
            System.Collections.Stack clipStack = new System.Collections.Stack();

            // Repeats the pass over the elements while height remains; a limit hit or a stop ends
            // it from inside.
            while (consumed < maxHeight) {
                int elementCounter = -1;
                for (int elementIndex = 0; elementIndex < elements.Length; elementIndex++) {
                    INode element = elements[elementIndex];
                    elementCounter++;
                    // Starts as the space below position.Y on the current page; each chunk then
                    // subtracts header and footer space from it.
                    double available = layouter.ComputeAvailableWidth(position.Y, context);
                    bool firstOnPage = true;
                    System.Drawing.PointF origin = position;
                    double elementConsumed = 0d;
                    double scaledHeight = sizes[elementIndex].Height * scale;
                    // Caps the element at the height still allowed. Example: maxHeight 1000,
                    // consumed 900 and a scaled height of 300 leave 100.
                    double elementHeight = System.Math.Min(scaledHeight, maxHeight - consumed);
                    System.Drawing.SizeF elementSize = new System.Drawing.SizeF(width, (float)scaledHeight);

                    // Each iteration places one chunk of the current element on one page.
                    while (elementConsumed < elementHeight) {
                        // Ends the whole layout once the page slot reaches stateLimit, before any
                        // work is done for that slot.
                        if (pageSlot == stateLimit) {
                            limitReached = true;
                            break;
                        }

                        // Skips breaks that lie at or above the consumed height. The zero
                        // exception keeps a break at 0 while nothing is consumed, so the chunk
                        // test below handles it as a zero-height cut.
                        while (breakIndex < breakPositions.Length && consumed >= breakPositions[breakIndex] && (consumed != 0d || breakPositions[breakIndex] != 0d)) {
                            breakIndex++;
                        }

                        double pageAvailable = page.GetPainter().ComputeAvailableWidth(0f, context);
                        double headerHeight = 0d;
                        double footerHeight = 0d;
                        System.Collections.ArrayList placedBefore = new System.Collections.ArrayList();
                        System.Collections.ArrayList placedAfter = new System.Collections.ArrayList();
                        // ArrangeLines returns the header and footer heights for this slot and
                        // fills the lists of items placed before and after the chunk.
                        this.ArrangeLines(keepTogether, isCanvas, states, pageSlot, imageMap, imageSizes, breakBefore, breakAfter, scale, pageAvailable, topMargin, bottomMargin, position, context, placedBefore, placedAfter, ref headerHeight, ref footerHeight);

                        // On a continuation page the header and top margin take space and push the
                        // element down.
                        if (!firstOnPage) {
                            available -= headerHeight + topMargin;
                            position.Y += (float)headerHeight + topMargin;
                        }
                        // Footer and bottom margin reduce the space on every page, including the
                        // first.
                        available -= footerHeight + bottomMargin;
                        double chunkHeight = System.Math.Min(available, elementHeight - elementConsumed);
                        // A chunk of zero or negative height could not advance consumed, so the
                        // layout throws instead.
                        if (chunkHeight <= 0d) {
                            throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
                        }

                        double sourceTop;
                        double sourceOffset;
                        double sourceHeight;
                        double targetX;
                        double targetY;
                        double targetWidth;
                        double targetHeight;
                        BitmapData2 fragmentPage = page;

                        // A break lies inside this chunk, so the chunk is cut there. Example:
                        // consumed 200, break 500 and chunkHeight 400 reach 600 > 500, which gives
                        // a chunk of 300 and leaves consumed at 500.
                        if (breakIndex < breakPositions.Length && (consumed < breakPositions[breakIndex] || (consumed == 0d && breakPositions[breakIndex] == 0d)) && consumed + chunkHeight > breakPositions[breakIndex]) {
                            // The first chunk starts at position; continuation chunks start below
                            // the header and top margin.
                            bounds = new System.Drawing.RectangleF(firstOnPage ? position : new System.Drawing.PointF(position.X, topMargin + (float)headerHeight), new System.Drawing.SizeF(contentWidth, (float)(breakPositions[breakIndex] - consumed)));
                            lastBounds = bounds;
                            // A shortened break is trimmed by scale, which is one unscaled unit in
                            // page units, but only when the rectangle is taller than that.
                            if (shortenedBreaks.Contains(breakIndex) && bounds.Height > (float)scale) {
                                bounds.Height -= (float)scale;
                            }
                            if (page is CanvasContext) {
                                pageIndex = this.pageState.Pages.IndexOf(page as CanvasContext);
                            }
                            // For printed output the rendering calls get empty bounds, while
                            // lastBounds keeps the real rectangle.
                            if (context.GetIsPrinted()) {
                                bounds = System.Drawing.RectangleF.Empty;
                            }
                            // The source values are in unscaled element units and the target
                            // values are in page units; only the repeat-mode TextFragment uses
                            // them.
                            sourceTop = consumed / scale;
                            sourceOffset = elementConsumed / scale;
                            sourceHeight = (breakPositions[breakIndex] - consumed) / scale;
                            targetX = position.X;
                            targetY = firstOnPage ? position.Y : topMargin + headerHeight;
                            targetWidth = elementSize.Width;
                            targetHeight = breakPositions[breakIndex] - consumed;
                            elementConsumed += breakPositions[breakIndex] - consumed;
                            consumed = breakPositions[breakIndex];
                            breakIndex++;
                            // A negative origin shifts the element up by the height already
                            // placed, so that on the next page its remaining part starts at the
                            // top.
                            origin.Y = (float)(-elementConsumed);
                        } else {
                            // No break falls inside the chunk, so the whole available chunk is
                            // taken.
                            bounds = new System.Drawing.RectangleF(firstOnPage ? position : new System.Drawing.PointF(position.X, topMargin + (float)headerHeight), new System.Drawing.SizeF(contentWidth, (float)chunkHeight));
                            lastBounds = bounds;
                            if (page is CanvasContext) {
                                pageIndex = this.pageState.Pages.IndexOf(page as CanvasContext);
                            }
                            if (context.GetIsPrinted()) {
                                bounds = System.Drawing.RectangleF.Empty;
                            }
                            sourceTop = consumed / scale;
                            sourceOffset = elementConsumed / scale;
                            sourceHeight = chunkHeight / scale;
                            targetX = position.X;
                            targetY = firstOnPage ? position.Y : topMargin + headerHeight;
                            targetWidth = elementSize.Width;
                            targetHeight = chunkHeight;
                            elementConsumed += chunkHeight;
                            consumed += chunkHeight;
                            origin.Y = (float)(-elementConsumed);
                        }

                        // The page-end event fires when this chunk's page differs from the
                        // previous chunk's page, which also covers the very first chunk.
                        if (pageIndex != lastPageIndex) {
                            CanvasBand band = new CanvasBand(pageIndex, lastBounds, states != null ? states.Length : -1, this.pageState);
                            if (context != null && context.GetBackground() != null) {
                                context.GetBackground().RaisePageEnd(band);
                            }
                        }
                        lastPageIndex = pageIndex;
                        this.EmitPlacedItems(layouter, context, placedBefore, placedAfter);

                        // Chunks on the same slot add their height to that slot's rectangle. A new
                        // slot pads any skipped slots with empty rectangles. Example: a count of 1
                        // with pageSlot 3 adds Empty at 1 and 2, then the bounds at 3.
                        if (pageSlot < slotBounds.Count) {
                            System.Drawing.RectangleF rect = (System.Drawing.RectangleF)slotBounds[pageSlot];
                            slotBounds[pageSlot] = new System.Drawing.RectangleF(rect.X, rect.Y, rect.Width, rect.Height + bounds.Height);
                        } else {
                            for (int k = slotBounds.Count; k <= pageSlot; k++) {
                                if (k == pageSlot) {
                                    slotBounds.Add(bounds);
                                } else {
                                    slotBounds.Add(System.Drawing.RectangleF.Empty);
                                }
                            }
                        }

                        // Repeat mode adds a fragment of a size-wrapped canvas to the overlay,
                        // canvas elements are fitted to the page, and other elements are rendered
                        // directly.
                        if (repeat) {
                            RepeatingCanvas canvas = (RepeatingCanvas)this.pageState.WrapSizeBox(new System.Drawing.SizeF(sizes[elementIndex].Width, sizes[elementIndex].Height));
                            canvas.Layout().IsVisible = true;
                            canvas.Layout().IsLocked = context.GetIsSelected();
                            TextFragment fragment = new TextFragment(canvas, fragmentPage, sourceTop, sourceOffset, sourceHeight, sizes[elementIndex].Width, targetX, targetY, targetWidth, targetHeight, bounds, elementCounter);
                            context.GetOverlay().Add(fragment);
                            // Child elements are laid out only for a fragment with positive line
                            // height and advance.
                            if (fragment.LineHeight > 0d && fragment.Advance > 0d) {
                                (layouter as ElementLayouter).LayoutChildElements(position, elementSize, (ElementGroup)canvas, context, bounds);
                            }
                        } else if (element.GetIsMetafile()) {
                            (layouter as ElementLayouter).FitPageCanvas(position, element, sizes[elementIndex], elementSize, context, bounds);
                        } else {
                            if (context != null && context.GetIsSelected()) {
                                element.ApplyOptions(this.pageState);
                            }
                            (layouter as ElementLayouter).RenderElement(position, element, elementSize, context, bounds);
                        }

                        bool continuesOnPage = false;
                        // The next element can start on this page only if the current one is
                        // finished, another element with positive height follows, and the last
                        // chunk was shorter than the space available.
                        if (elementConsumed >= elementHeight && elementIndex < elements.Length - 1 && sizes[elementIndex + 1].Height > 0 && lastBounds.Height < available) {
                            continuesOnPage = true;
                        }
                        // The text event fires once the content for this page is complete, that
                        // is, when the next element will not continue on the same page.
                        if (!continuesOnPage) {
                            CanvasSlot slot = new CanvasSlot(pageIndex, lastBounds, states != null ? states.Length : -1, this.pageState);
                            if (context != null && context.GetBackground() != null) {
                                context.GetBackground().RaiseText(slot);
                            }
                        }

                        // These passes run for every chunk with the same position, scales, offset
                        // and bounds; offset covers only the elements finished before this one.
                        this.EmitTextRuns(wrapText, page, context, position, scaleX, scale, offset, bounds);
                        this.EmitClippedRuns(page, context, position, scaleX, scale, offset, clipStack, bounds);
                        this.EmitOverflowRuns(page, context, position, scaleX, scale, offset, bounds);
                        this.LayoutLine(wrapLines, page, context, position, scaleX, scale, offset, bounds);
                        this.LayoutWrappedRuns(page, context, position, scaleX, scale, offset, bounds);
                        this.LayoutSimpleRuns(page, context, position, scaleX, scale, offset, bounds);

                        // Without multiple pages, or on a page that is not a CanvasContext, layout
                        // stops after this chunk unless the next element continues on the same
                        // page.
                        if ((!context.GetMultiplePages() || !(page is CanvasContext)) && !continuesOnPage) {
                            stopped = true;
                            break;
                        }

                        // For a finished element, a full page with another element to come means
                        // wrapping to a new page at the top; otherwise the next element goes
                        // directly below the last chunk.
                        if (elementConsumed >= elementHeight) {
                            if (elementIndex < elements.Length - 1 && sizes[elementIndex + 1].Height > 0 && lastBounds.Height >= available) {
                                pageSlot++;
                                if (pageSlot == stateLimit) {
                                    limitReached = true;
                                    break;
                                }
                                // WrapPage supplies the next page, and the layouter switches to
                                // that page's painter.
                                page = this.WrapPage(page);
                                layouter = page.GetPainter();
                                pageCount++;
                                position = new System.Drawing.PointF(lastBounds.X, 0f);
                            } else {
                                position = new System.Drawing.PointF(lastBounds.X, lastBounds.Y + lastBounds.Height);
                            }
                        } else {
                            // An unfinished element continues on the next page.
                            pageSlot++;
                            if (pageSlot == stateLimit) {
                                limitReached = true;
                                break;
                            }
                            page = this.WrapPage(page);
                            pageCount++;
                            // origin.Y is minus this element's placed height; with firstOnPage
                            // false, the next chunk adds the header and margin to it.
                            position.Y = origin.Y;
                            available = page.GetPainter().ComputeAvailableWidth(0f, context);
                            layouter = page.GetPainter();
                            firstOnPage = false;
                        }
                    }

                    // A limit hit or a stop breaks out of the element loop here and out of the
                    // outer loop below.
                    if (limitReached | stopped) {
                        break;
                    }

                    // Progress events are raised per finished element only outside repeat mode;
                    // repeat mode raises them in the background pass at the end.
                    offset += elementHeight;
                    if (!repeat) {
                        ValueHolder holder = new ValueHolder(elementIndex);
                        if (context != null && context.GetBackground() != null) {
                            context.GetBackground().RaiseProgress(holder);
                        }
                    }
                }

                if (limitReached | stopped) {
                    break;
                }
            }

            // When fewer pages were used than states were made, the later pages are removed from
            // the first unused index, but never below initialPageCount. Example: firstPageIndex 2,
            // pageCount 2 and initialPageCount 3 remove from index 4. The loop keeps removing at
            // that same index as the list shrinks.
            if (states != null && pageCount < states.Length) {
                int removeFrom = System.Math.Max(firstPageIndex + pageCount, initialPageCount);
                while (removeFrom < this.pageState.Pages.Count) {
                    this.pageState.Pages.Remove(this.pageState.Pages[removeFrom]);
                }
            }

            // The fragment list is built only after every chunk has been placed.
            this.BuildFragmentList(context);

            // In repeat mode the backgrounds are drawn after layout, and each element's size and
            // ordinal are stored in the validation state before its background is rendered.
            if (repeat) {
                context.SetVerticalOffset(0);
                int elementOrdinal = -1;
                for (int i = 0; i < elements.Length; i++) {
                    INode item = elements[i];
                    elementOrdinal++;
                    if (context.GetValidationState() != null) {
                        context.GetValidationState().ElementSize = new System.Drawing.Size(sizes[i].Width, sizes[i].Height);
                        context.GetValidationState().ElementIndex = elementOrdinal;
                    }
                    this.RenderCanvasBackground(item, context, bounds);
                    context.SetVerticalOffset(context.GetVerticalOffset() + sizes[i].Height);
                    ValueHolder holder = new ValueHolder(i);
                    if (context != null && context.GetBackground() != null) {
                        context.GetBackground().RaiseProgress(holder);
                    }
                }
            }

            // pageBounds has one entry per slot, including the empty padding entries.
            pageBounds = new System.Drawing.RectangleF[slotBounds.Count];
            slotBounds.CopyTo(pageBounds);
            return null;
        }

        /// <summary>
        /// Computes where the content of the given height breaks into pages, in content units from its top:
        /// the first page holds what fits below startY, each further page a full page. When line breaks
        /// are validated, a break that would cut a text fragment moves up to the fragment's top and its
        /// index goes into shortenedBreaks. One state is made per page.
        /// </summary>
        private double[] LayoutLines(RenderContext context, double scale, double startY, CanvasContext page, int firstPageIndex, ValidationState settings, System.Collections.ArrayList shortenedBreaks, double totalHeight, bool validateText, bool createStates, out ElementState[] states, out int stateLimit) {
            System.Collections.ArrayList breaks = new System.Collections.ArrayList();
            System.Collections.ArrayList pageStates = new System.Collections.ArrayList();
            CanvasContent painter = page.GetPainter();
            // fullPage is the space of a whole page from its top, and available is the space below
            // startY; both are in unscaled units.
            double fullPage = painter.ComputeAvailableWidth(0f, context) / scale;
            double available = painter.ComputeAvailableWidth((float)(startY * scale), context) / scale;
            // Fragments are checked only when validateText and ValidateLineBreaks are set;
            // otherwise the list is empty and every break falls at a page end.
            TextFragment[] fragments = validateText && settings != null && settings.ValidateLineBreaks ? context.GetOverlay().Items : new TextFragment[0];
            double top = 0d;
            int pageIndex = firstPageIndex;
            // One break is made per page that cannot hold the rest; the fullPage guard stops the
            // loop when a page has no room.
            while (fullPage > 0d && top + available < totalHeight) {
                double end = top + available;
                double position = end;
                // The break moves up one unit at a time, but never into the upper half of the
                // page. Example: with top 0 and available 800 it tries 800, 799 and so on, down to
                // just above 400.
                while (position > top + available / 2d && this.CutsFragment(fragments, position)) {
                    position -= 1d;
                }
                // If no clear position exists above the halfway point, the break stays at the page
                // end; otherwise breaks.Count, the index this break is about to get, is recorded
                // as shortened.
                if (position <= top + available / 2d) {
                    position = end;
                } else if (position < end) {
                    shortenedBreaks.Add(breaks.Count);
                }
                breaks.Add(position);
                if (createStates) {
                    // Each state records the page index and the content range from top to the
                    // break.
                    pageStates.Add(new ElementState(pageIndex, top, position));
                }
                top = position;
                available = fullPage;
                pageIndex++;
            }
            if (createStates) {
                // The last state covers the remainder up to totalHeight, so there is one more
                // state than there are breaks.
                pageStates.Add(new ElementState(pageIndex, top, totalHeight));
            }
            states = createStates ? (ElementState[])pageStates.ToArray(typeof(ElementState)) : null;
            // stateLimit is set to -1 on every return from this method.
            stateLimit = -1;
            return (double[])breaks.ToArray(typeof(double));
        }

        private bool CutsFragment(TextFragment[] fragments, double position) {
            // Returns true as soon as any fragment reports an overlap at the position with zero
            // extent; an empty array gives false.
            foreach (TextFragment fragment in fragments) {
                if (fragment.OverlapsRange(position, 0d)) {
                    return true;
                }
            }
            return false;
        }
    }
}
