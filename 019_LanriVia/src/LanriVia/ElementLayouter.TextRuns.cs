/*
 * Maps rectangles from the render context's header onto the current canvas and records those that
 * fall inside a clip rectangle. Each method uses the same transform: x*scaleX + origin.X, and
 * y*scaleY + origin.Y minus a vertical offset. The result is then tested against the clip
 * rectangle. Text blocks are trimmed to their visible part and stored as captions, outline
 * fragments become named page-list entries that can nest through a caller-supplied stack, and
 * graphics boxes receive an origin and a page index, all recorded in the shared pageState or a
 * RepeatingCanvas.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanriVia;
namespace LanriVia
{
    partial class ElementLayouter : CanvasContent, IRenderable
    {
        /// <summary>
        /// Adds a caption for each header text block that overlaps A_7, keeping only the
        /// overlapping part. Nothing is added when A_0 is true, the header or its page array is
        /// missing, text is disabled, or the target is neither a CanvasContext nor a
        /// RepeatingCanvas.
        /// </summary>
        private void EmitTextRuns(bool A_0, BitmapData2 A_1, RenderContext A_2, System.Drawing.PointF A_3, double A_4, double A_5, double A_6, RectangleF A_7)
        {
            if (A_0) {
                return;
            }
            if (A_2.GetHeader() == null) {
                return;
            }
            if (A_2.GetHeader().Pages == null) {
                return;
            }
            if (!A_2.GetTextEnabled()) {
                return;
            }
            if (!((object)A_1 is CanvasContext) && !((object)A_1 is RepeatingCanvas)) {
                return;
            }
            TextBlock2[] arrayRects = A_2.GetHeader().Pages;
            for (int numRect = 0; numRect < arrayRects.Length; numRect++) {
                TextBlock2 bTextRect = arrayRects[numRect];
                System.Drawing.RectangleF bRecElemRect = bTextRect.Area();
                // On a clipped context, blocks outside the page bounds are dropped before the
                // transform, compared in source coordinates.
                if (A_2.GetIsClipped() && !A_2.GetPageBounds().IntersectsWith(bRecElemRect)) {
                    continue;
                }
                // A_4 and A_5 scale X and Y, A_3 shifts both, and A_6 is subtracted from Y only.
                double dRectElemY = bRecElemRect.Y * A_5 + A_3.Y - A_6;
                double dRectElemH = bRecElemRect.Height * A_5;
                double dRectElemX = bRecElemRect.X * A_4 + A_3.X;
                double dRectElemW = bRecElemRect.Width * A_4;
                double dClipY = A_7.Y;
                double dClipH = A_7.Height;
                double dClipX = A_7.X;
                double dClipW = A_7.Width;
                // An axis overlaps when the top edge lies in the clip, the bottom edge does, or
                // the block spans it; the comparisons are inclusive, so touching edges count.
                bool visibleY = (dRectElemY >= dClipY && dRectElemY <= dClipY + dClipH)
                    || (dRectElemY + dRectElemH >= dClipY && dRectElemY + dRectElemH <= dClipY + dClipH)
                    || (dRectElemY < dClipY && dRectElemY + dRectElemH > dClipY + dClipH);
                if (!visibleY) {
                    continue;
                }
                bool visibleX = (dRectElemX >= dClipX && dRectElemX <= dClipX + dClipW)
                    || (dRectElemX + dRectElemW >= dClipX && dRectElemX + dRectElemW <= dClipX + dClipW)
                    || (dRectElemX < dClipX && dRectElemX + dRectElemW > dClipX + dClipW);
                if (!visibleX) {
                    continue;
                }
                System.String sRectTextContent = bTextRect.Text();
                double dUsedY;
                double dUsedH;
                // The same three cases decide the trim. With clip Y 100 and height 50, a block at
                // Y 130, H 40 keeps Y 130 and trims H to 20 (170-150 removed). A block at Y 80, H
                // 40 becomes Y 100, H 20. A block at Y 80, H 100 becomes Y 100, H 50.
                if (dRectElemY >= dClipY && dRectElemY <= dClipY + dClipH) {
                    dUsedY = dRectElemY;
                    double dHDiff = dRectElemY + dRectElemH - (A_7.Y + A_7.Height);
                    dUsedH = dHDiff > 0d ? dRectElemH - dHDiff : dRectElemH;
                }
                else if (dRectElemY + dRectElemH >= dClipY && dRectElemY + dRectElemH <= dClipY + dClipH) {
                    dUsedY = dClipY;
                    dUsedH = dRectElemY + dRectElemH - dClipY;
                }
                else {
                    dUsedY = dClipY;
                    dUsedH = dClipH;
                }
                double dUsedX;
                double dUsedW;
                if (dRectElemX >= dClipX && dRectElemX <= dClipX + dClipW) {
                    dUsedX = dRectElemX;
                    double dWDiff = dRectElemX + dRectElemW - (dClipX + dClipW);
                    dUsedW = dWDiff > 0d ? dRectElemW - dWDiff : dRectElemW;
                }
                else if (dRectElemX + dRectElemW >= dClipX && dRectElemX + dRectElemW <= dClipX + dClipW) {
                    dUsedX = dClipX;
                    dUsedW = dRectElemX + dRectElemW - dClipX;
                }
                else {
                    dUsedX = dClipX;
                    dUsedW = dClipW;
                }
                System.Drawing.RectangleF bUsedRect = new System.Drawing.RectangleF((float)dUsedX, (float)dUsedY, (float)dUsedW, (float)dUsedH);
                // A CanvasContext target stores the caption in pageState, and a RepeatingCanvas
                // stores it as a child box.
                if ((object)A_1 is CanvasContext) {
                    pageState.AddCaption((object)A_1 as CanvasContext, bUsedRect, sRectTextContent);
                }
                else {
                    RepeatingCanvas bProcessedElement = (object)A_1 as RepeatingCanvas;
                    if (bProcessedElement != null) {
                        bProcessedElement.GetChildren().Add(new CaptionBox(bUsedRect, sRectTextContent));
                    }
                }
            }
        }
        /// <summary>
        /// Turns header fragments into named page-list entries that point at a box placed at the
        /// fragment's transformed top-left corner; fragment size plays no part in the position
        /// test.
        /// </summary>
        private void EmitClippedRuns(BitmapData2 A_0, RenderContext A_1, System.Drawing.PointF A_2, double A_3, double A_4, double A_5, System.Collections.Stack A_6, RectangleF A_7)
        {
            // With nesting on, A_6 holds PageLink entries of enclosing levels and is never cleared
            // here, so its entries carry into later calls that pass the same stack.
            bool hasStack = A_1.GetOptions().NestOutlines;
            if (A_1.GetHeader() == null) {
                return;
            }
            if (A_1.GetHeader().Images == null) {
                return;
            }
            if (!((object)A_0 is CanvasContext)) {
                return;
            }
            for (int numRectFrame = 0; numRectFrame < A_1.GetHeader().Images.Count; numRectFrame++) {
                PageFragment bFragment = (PageFragment)A_1.GetHeader().Images.GetByIndex(numRectFrame);
                uint levelOfRectFrame = bFragment.Order();
                System.Drawing.RectangleF bRecElemRect = bFragment.Bounds();
                if (A_1.GetIsClipped() && !A_1.GetPageBounds().IntersectsWith(bRecElemRect)) {
                    continue;
                }
                double dRectElemY = bRecElemRect.Y * A_4 + A_2.Y - A_5;
                double dRectElemX = bRecElemRect.X * A_3 + A_2.X;
                double dClipY = A_7.Y;
                double dClipH = A_7.Height;
                double dClipX = A_7.X;
                double dClipW = A_7.Width;
                // Y is compared after rounding to two decimals, so tiny float error at the edge
                // keeps a fragment: Y 99.996 against a clip top of 100 rounds to 100.00 and
                // passes. The range includes the top edge and excludes the bottom edge.
                if (System.Math.Round(dRectElemY, 2) < System.Math.Round(dClipY, 2)) {
                    continue;
                }
                if (!(System.Math.Round(dRectElemY, 2) < System.Math.Round(dClipY + dClipH, 2))) {
                    continue;
                }
                // X uses the same half-open range, unrounded.
                if (dRectElemX < dClipX) {
                    continue;
                }
                if (!(dRectElemX < dClipX + dClipW)) {
                    continue;
                }
                if (dRectElemX < 0d) {
                    dRectElemX = 0d;
                }
                if (dRectElemY < 0d) {
                    dRectElemY = 0d;
                }
                NativeDestination bDestination = pageState.CreateBoxAt((object)A_0 as CanvasContext, new System.Drawing.PointF((float)dRectElemX, (float)dRectElemY));
                EnumeratedItem bParentItem = null;
                if (hasStack) {
                    // Entries whose order is not lower than this fragment's are popped, so the
                    // nearest lower-order entry becomes the parent. Orders 1, 2, 2, 1 give a root,
                    // a child of it, another child after popping the first child, and then a new
                    // root after both are popped.
                    while (A_6.Count > 0) {
                        PageLink bHolder = (PageLink)A_6.Peek();
                        if (levelOfRectFrame > bHolder.order) {
                            bParentItem = bHolder.target;
                            break;
                        }
                        A_6.Pop();
                    }
                }
                EnumeratedItem bItem;
                // Without a parent, the entry goes into the canvas host's page list; otherwise it
                // goes into the parent's own list.
                if (bParentItem == null) {
                    bItem = (pageState.GetCanvasHost() as PageList).AddPageNamed(bFragment.Text(), bDestination);
                }
                else {
                    bItem = (bParentItem.Content() as PageList).AddPageNamed(bFragment.Text(), bDestination);
                }
                // The new entry is pushed so that later, deeper fragments attach beneath it.
                if (hasStack) {
                    A_6.Push(new PageLink(bItem, levelOfRectFrame));
                }
            }
        }
        /// <summary>
        /// Places header graphics boxes that have no page yet, giving each an origin on this canvas
        /// and, as its index, the canvas's position in pageState.Pages.
        /// </summary>
        private void EmitOverflowRuns(BitmapData2 A_0, RenderContext A_1, System.Drawing.PointF A_2, double A_3, double A_4, double A_5, RectangleF A_6)
        {
            if (A_1.GetHeader() == null) {
                return;
            }
            if (!((object)A_0 is CanvasContext)) {
                return;
            }
            CanvasContext bPatternElement = (object)A_0 as CanvasContext;
            int intPageIndex = pageState.Pages.IndexOf(bPatternElement);
            for (int intFilterRectIdx = 0; intFilterRectIdx < A_1.GetHeader().Graphics.Count; intFilterRectIdx++) {
                ContentBox bFilterRect = (ContentBox)A_1.GetHeader().Graphics.GetByIndex(intFilterRectIdx);
                // A non-negative index marks a box as already placed, and a box given such an
                // index below is skipped by later calls.
                if (bFilterRect.Index() >= 0) {
                    continue;
                }
                System.Drawing.RectangleF bFilterRectBounds = bFilterRect.Bounds();
                if (A_1.GetIsClipped() && !A_1.GetPageBounds().IntersectsWith(bFilterRectBounds)) {
                    continue;
                }
                double dFilterElemY = bFilterRectBounds.Y * A_4 + A_2.Y - A_5;
                double dFilterElemX = bFilterRectBounds.X * A_3 + A_2.X;
                double dClipY = A_6.Y;
                double dClipH = A_6.Height;
                double dClipX = A_6.X;
                double dClipW = A_6.Width;
                // The position test matches the fragment test: rounded half-open range on Y,
                // unrounded on X, at the top-left corner.
                if (System.Math.Round(dFilterElemY, 2) < System.Math.Round(dClipY, 2)) {
                    continue;
                }
                if (!(System.Math.Round(dFilterElemY, 2) < System.Math.Round(dClipY + dClipH, 2))) {
                    continue;
                }
                if (dFilterElemX < dClipX) {
                    continue;
                }
                if (!(dFilterElemX < dClipX + dClipW)) {
                    continue;
                }
                if (dFilterElemX < 0d) {
                    dFilterElemX = 0d;
                }
                if (dFilterElemY < 0d) {
                    dFilterElemY = 0d;
                }
                bFilterRect.SetOrigin(new System.Drawing.PointF((float)dFilterElemX, (float)dFilterElemY));
                bFilterRect.SetIndex(intPageIndex);
            }
        }
    }
}
