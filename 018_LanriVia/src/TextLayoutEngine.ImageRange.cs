/*
 * Turns images into layout elements and prepares the page's frame and node images that
 * LayoutElements places above and below each page segment. PlaceImagesOnPage stacks the elements
 * vertically in unscaled units and records, for each frame and node of the current page, the slice
 * of each element that falls inside it. ArrangeImageRows later turns one page's lists into scaled
 * draw entries plus header and footer heights stored on its FlowState, and ReplayLayouts draws and
 * clears those entries. Image owners are created in PlaceImagesOnPage or, in measure-only mode,
 * lazily in ArrangeImageRows, with flags keeping each list from being registered on the context
 * twice.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;

namespace LanriVia
{
    internal partial class TextLayoutEngine : LayoutBase, IImageLayout
    {
        #region Private Methods

        /// <summary>
        /// Converts a list of images to layout elements and lays them out.
        /// </summary>
        /// <param name="point">Coordinates of the upper-left corner of the images.</param>
        /// <param name="images">List of images to add.</param>
        public ElementBox LayoutImageRange(PointF point, Image[] images, Size[] sizes, float hSpace, float vSpace, float aspectRatio, DrawContext context, RectangleF container, out int count, out RectangleF bounds, out RectangleF[] rectangles)
        {
            ElementBox[] elements;
            int i;

            // A null or empty image array throws before any element is built.
            if (images == null || images.Length == 0)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("e38afa7c-522e-4840-9f61-36ce023cc961", 14));

            elements = new ElementBox[images.Length];

            // Images become ElementBox instances in the same order, so sizes[i] still describes
            // images[i].
            for (i = 0; i < images.Length; i++)
            {
                Image image = images[i];
                ElementBox element = ImageFactory.FromImage(image);
                elements[i] = element;
            }

            // The remaining arguments and all out values pass straight through to LayoutElements.
            return LayoutElements(point, elements, sizes, hSpace, vSpace, aspectRatio, context, container, out count, out bounds, out rectangles);
        }

        private void PlaceImagesOnPage(DrawContext context, ElementBox[] elements, Size[] sizes, bool measureOnly, Hashtable frameBoxes, Hashtable nodeFrames)
        {
            // Without a current page both tables stay empty, and ArrangeImageRows then finds no
            // lists.
            if (context.CurrentPage() == null)
                return;

            Frame[] frames = context.CurrentPage().Frames().ToArray();
            foreach (Frame frame in frames)
            {
                RectangleF frameRect = frame.Anchor.GetRectangle();
                PageBoxList boxes = new PageBoxList(frameRect);
                // top is the running unscaled height, so element i spans top to top plus its
                // height; e.g. heights 800 and 400 put element 1 at 800 to 1200.
                double top = 0d;

                for (int i = 0; i < elements.Length; i++)
                {
                    double height = sizes[i].Height;
                    RectangleF imageRect = new RectangleF(0f, (float)top, (float)sizes[i].Width, (float)sizes[i].Height);

                    // Only the overlap of frame and element is kept; a frame spanning 700 to 900
                    // yields 700 to 800 of element 0 and 800 to 900 of element 1.
                    if (frameRect.IntersectsWith(imageRect))
                    {
                        RectangleF clip = frameRect;
                        clip.Intersect(imageRect);
                        PageBox box = new PageBox(clip, null, top, i, sizes[i].Width, sizes[i].Height);
                        boxes.Add(box);

                        // With measureOnly set, which LayoutElements uses for deferred rendering,
                        // no owner is made here and ArrangeImageRows creates it later.
                        if (!measureOnly)
                        {
                            ImageSize imageSize = (ImageSize)resources.CreateImageSize(new SizeF((float)box.OffsetX(), (float)box.OffsetY()));
                            box.SetOwner(imageSize);

                            if (!boxes.IsDirty())
                            {
                                context.BoxLists().Add(boxes);
                                boxes.SetDirty(true);
                            }
                        }
                    }

                    top += height;
                }

                // Every frame gets a table entry, even one with no overlapping element.
                frameBoxes[frame] = boxes;
            }

            // Nodes get the same mapping into PageFrameList, with the visible flag guarding
            // registration in the context's frame lists.
            LayoutNode[] nodes = context.CurrentPage().Nodes().ToArray();
            foreach (LayoutNode node in nodes)
            {
                RectangleF nodeRect = node.Source.GetRectangle();
                PageFrameList pageFrames = new PageFrameList(nodeRect);
                double top = 0d;

                for (int i = 0; i < elements.Length; i++)
                {
                    double height = sizes[i].Height;
                    RectangleF imageRect = new RectangleF(0f, (float)top, (float)sizes[i].Width, (float)sizes[i].Height);

                    if (nodeRect.IntersectsWith(imageRect))
                    {
                        RectangleF clip = nodeRect;
                        clip.Intersect(imageRect);
                        PageFrame pageFrame = new PageFrame(clip, null, top, i, sizes[i].Width, sizes[i].Height);
                        pageFrames.Add(pageFrame);

                        if (!measureOnly)
                        {
                            ImageSize imageSize = (ImageSize)resources.CreateImageSize(new SizeF((float)pageFrame.OffsetX(), (float)pageFrame.OffsetY()));
                            pageFrame.SetOwner(imageSize);

                            if (!pageFrames.IsVisible())
                            {
                                context.FrameLists().Add(pageFrames);
                                pageFrames.SetVisible(true);
                            }
                        }
                    }

                    top += height;
                }

                nodeFrames[node] = pageFrames;
            }
        }

        private void ArrangeImageRows(bool skip, bool enabled, FlowState[] states, int index, Hashtable frameBoxes, Hashtable nodeFrames, bool stackTop, bool stackBottom, double scale, double pageHeight, float topMargin, float bottomMargin, PointF origin, DrawContext context, ArrayList topEntries, ArrayList bottomSlots, ref double topHeight, ref double bottomHeight)
        {
            // When skip is set, enabled is false or the index is past the states, topHeight and
            // bottomHeight keep their incoming values.
            if (!skip && enabled && states != null && index < states.Length)
            {
                FlowState state = states[index];

                // Top content is built once per flow state; later calls for the same page queue no
                // entries and only read the stored height back.
                if (state != null && !state.HasTopContent())
                {
                    Frame[] frames = state.Frames.ToArray();
                    double stackedHeight = 0d;

                    foreach (Frame frame in frames)
                    {
                        double frameHeight = 0d;

                        if (frameBoxes[frame] != null)
                        {
                            PageBoxList boxes = (PageBoxList)frameBoxes[frame];

                            foreach (PageBox box in boxes.ToArray())
                            {
                                double offset = box.Bounds().Y - box.Scale();
                                // With stackTop, boxes of all frames stack one below another;
                                // otherwise each frame starts at zero and the tallest frame wins,
                                // e.g. frames of 30 and 50 give 80 or 50.
                                double current = stackTop ? stackedHeight : frameHeight;
                                // y places the slice's offset at topMargin plus the stacked
                                // height; e.g. scale 1, offset 700, current 0 and topMargin 20
                                // give y -680, putting the slice at 20.
                                double y = -((offset - current) * scale - topMargin);
                                PointF location = new PointF(origin.X, (float)y);
                                SizeF size = new SizeF((float)(box.OffsetX() * scale), (float)(box.OffsetY() * scale));
                                RectangleF bounds = new RectangleF(
                                    (float)(origin.X + box.Bounds().X * scale),
                                    (float)(current * scale) + topMargin,
                                    (float)(box.Bounds().Width * scale),
                                    (float)(box.Bounds().Height * scale));

                                // Owners missing from measure-only placement are created now, and
                                // the list is registered once.
                                if (box.Owner() == null)
                                {
                                    box.SetOwner((ImageSize)resources.CreateImageSize(new SizeF((float)box.OffsetX(), (float)box.OffsetY())));

                                    if (!boxes.IsDirty())
                                    {
                                        context.BoxLists().Add(boxes);
                                        boxes.SetDirty(true);
                                    }
                                }

                                ImageEntry entry = new ImageEntry();
                                entry.Location = location;
                                entry.Size = size;
                                entry.Layout = box.Owner();
                                entry.Bounds = bounds;
                                topEntries.Add(entry);

                                if (stackTop)
                                    stackedHeight += box.Bounds().Height;
                                else
                                    frameHeight += box.Bounds().Height;

                                state.SetTopContent(true);
                            }
                        }

                        if (!stackTop)
                            stackedHeight = Math.Max(stackedHeight, frameHeight);
                    }

                    // The stored top height is scaled. A state with no boxes keeps no top content
                    // and is rebuilt on the next call.
                    if (state.HasTopContent())
                        state.SetTopHeight(stackedHeight * scale);
                }

                if (state != null)
                    topHeight = state.TopHeight();
            }

            if (!skip && enabled && states != null && index < states.Length)
            {
                FlowState state = states[index];

                // Bottom content is likewise built once per state.
                if (state != null && !state.HasBottomContent())
                {
                    LayoutNode[] nodes = state.Nodes.ToArray();
                    double stackedHeight = 0d;

                    foreach (LayoutNode node in nodes)
                    {
                        double nodeHeight = 0d;

                        if (nodeFrames[node] != null)
                        {
                            PageFrameList pageFrames = (PageFrameList)nodeFrames[node];
                            PageFrame[] items = pageFrames.ToArray();

                            // Slices are walked from last to first so the last lands lowest and
                            // earlier ones stack upward.
                            for (int i = items.Length - 1; i >= 0; i--)
                            {
                                PageFrame pageFrame = items[i];
                                double offset = pageFrame.Bounds().Y - pageFrame.Scale();
                                double current = stackBottom ? stackedHeight : nodeHeight;
                                // Bounds sit above the bottom margin; e.g. pageHeight 800,
                                // bottomMargin 20, scale 1, current 0 and a 40-high slice give Y
                                // 740.
                                double y = -(offset - (pageHeight / scale - bottomMargin / scale - current - pageFrame.Bounds().Height)) * scale;
                                PointF location = new PointF(origin.X, (float)y);
                                SizeF size = new SizeF((float)(pageFrame.OffsetX() * scale), (float)(pageFrame.OffsetY() * scale));
                                RectangleF bounds = new RectangleF(
                                    (float)(origin.X + pageFrame.Bounds().X * scale),
                                    (float)(pageHeight - bottomMargin - (current + pageFrame.Bounds().Height) * scale),
                                    (float)(pageFrame.Bounds().Width * scale),
                                    (float)(pageFrame.Bounds().Height * scale));

                                if (pageFrame.Owner() == null)
                                {
                                    pageFrame.SetOwner((ImageSize)resources.CreateImageSize(new SizeF((float)pageFrame.OffsetX(), (float)pageFrame.OffsetY())));

                                    if (!pageFrames.IsVisible())
                                    {
                                        context.FrameLists().Add(pageFrames);
                                        pageFrames.SetVisible(true);
                                    }
                                }

                                ImageSlot slot = new ImageSlot();
                                slot.Location = location;
                                slot.Size = size;
                                slot.Layout = pageFrame.Owner();
                                slot.Bounds = bounds;
                                bottomSlots.Add(slot);

                                if (stackBottom)
                                    stackedHeight += pageFrame.Bounds().Height;
                                else
                                    nodeHeight += pageFrame.Bounds().Height;

                                state.SetBottomContent(true);
                            }
                        }

                        if (!stackBottom)
                            stackedHeight = Math.Max(stackedHeight, nodeHeight);
                    }

                    // Pending nodes add their slice heights to the footer height but queue no
                    // slots.
                    foreach (LayoutNode node in state.PendingNodes.ToArray())
                    {
                        if (nodeFrames[node] == null)
                            continue;

                        double nodeHeight = 0d;
                        PageFrameList pendingFrames = (PageFrameList)nodeFrames[node];

                        foreach (PageFrame pageFrame in pendingFrames.ToArray())
                        {
                            if (stackBottom)
                                stackedHeight += pageFrame.Bounds().Height;
                            else
                                nodeHeight += pageFrame.Bounds().Height;

                            state.SetBottomContent(true);
                        }

                        if (!stackBottom)
                            stackedHeight = Math.Max(stackedHeight, nodeHeight);
                    }

                    if (state.HasBottomContent())
                        state.SetBottomHeight(stackedHeight * scale);
                }

                // bottomHeight is read back even when the content was built on an earlier call.
                if (state != null)
                    bottomHeight = state.BottomHeight();
            }
        }

        /// <summary>
        /// Top entries are drawn before bottom slots, and both lists are cleared afterwards so the
        /// same entries are not drawn again.
        /// </summary>
        private void ReplayLayouts(LayoutBase layout, DrawContext context, ArrayList topEntries, ArrayList bottomSlots)
        {
            foreach (ImageEntry entry in topEntries)
            {
                (layout as TextLayoutEngine).DrawImageLayout(entry.Location, entry.Size, (ArrangeMode)entry.Layout, context, entry.Bounds);
            }

            topEntries.Clear();

            foreach (ImageSlot slot in bottomSlots)
            {
                (layout as TextLayoutEngine).DrawImageLayout(slot.Location, slot.Size, (ArrangeMode)slot.Layout, context, slot.Bounds);
            }

            bottomSlots.Clear();
        }

        #endregion
    }
}
