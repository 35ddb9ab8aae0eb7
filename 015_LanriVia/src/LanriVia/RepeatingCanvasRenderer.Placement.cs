/*
 * Places a header/footer pair at a point, slicing the header's height across successive pages when
 * the render context asks for repetition. The public overloads check their inputs and pass them on
 * to PlaceCore; the image overloads first clone both images and wrap them in FrameSequences. Each
 * pass of PlaceCore sets bounds on the context, sends a LayoutBox to the listener, builds the
 * layout, then sends an ImageRegion. Moving to a later page sends a RenderState, and if the
 * listener cancels it, the pages added since are removed from layoutContext.Pages().
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
    {
        public FrameSequence PlaceAt(PointF A_0, FrameSequence A_1, FrameSequence A_2)
        {
            if (A_1 == null)
                throw new Exception("Header template is null.");
            if (A_2 == null)
                throw new Exception("Footer template is null.");

            // A null context means no listener and no repetition, so PlaceCore makes only one
            // pass.
            return PlaceWithContext(A_0, SizeF.Empty, A_1, A_2, null);
        }

        public FrameSequence PlaceAtWithSize(PointF A_0, SizeF A_1, FrameSequence A_2, FrameSequence A_3)
        {
            if (A_2 == null)
                throw new Exception("Header template is null.");
            if (A_3 == null)
                throw new Exception("Footer template is null.");

            return PlaceWithContext(A_0, A_1, A_2, A_3, null);
        }

        public FrameSequence PlaceImages(PointF A_0, SizeF A_1, Image A_2, Image A_3, RenderContext A_4)
        {
            if (A_2 == null)
                throw new Exception("Header image is null.");
            if (A_3 == null)
                throw new Exception("Footer image is null.");

            // RectangleF.Empty is passed on as the clip rectangle.
            return PlaceClonedImages(A_0, A_1, A_2, A_3, A_4, RectangleF.Empty);
        }
        public FrameSequence PlaceClonedImages(PointF A_0, SizeF A_1, Image A_2, Image A_3, RenderContext A_4, RectangleF A_5)
        {
            if (A_2 == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            if (A_3 == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

            // Each image is cloned so that the new FrameSequences wrap copies and not the caller's
            // Image objects.
            Image le = (Image)A_2.Clone();
            Image sound = (Image)A_3.Clone();
            FrameSequence newItemCanvas = ElementFactory2.CreateFromImage(le);
            FrameSequence canvas2 = ElementFactory2.CreateFromImage(sound);
                
            return PlaceCore(A_0, A_1, newItemCanvas, canvas2, A_4, A_5);
        }

        public FrameSequence PlaceWithContext(PointF A_0, SizeF A_1, FrameSequence A_2, FrameSequence A_3, RenderContext A_4)
        {
            if (A_2 == null)
                throw new Exception("Header canvas is null.");
            if (A_3 == null)
                throw new Exception("Footer canvas is null.");

            return PlaceCore(A_0, A_1, A_2, A_3, A_4, RectangleF.Empty);
        }

        public FrameSequence PlaceCore(PointF A_0, SizeF A_1, FrameSequence A_2, FrameSequence A_3, RenderContext A_4, RectangleF A_5)
        {
            if (A_2 == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            if (A_3 == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            // An empty header returns null before any listener is notified.
            if (A_2.IsEmpty())
                return null;

            bool flag = A_4 != null && A_4.IsRepeating();
            float num = this.ComputeVerticalOffset(A_0.Y, A_4);
            BezierDrawer ft1 = this;
            ElementContent le = this.context;
            bool forceNewPage = A_4 != null && A_4.GetPageSettings() != null && A_4.GetPageSettings().ForceNewPage;
            float num3 = 0f;
            float num2;
            // A positive requested height wins. Otherwise the header's height is converted from
            // points into the units returned by Phase().
            if (A_1.Height > 0f)
                num2 = A_1.Height;
            else
                num2 = PdfUtilities.ConvertUnits((float)A_2.GetHeight(), LayoutSettings.Point, Phase());

            // Splitting defaults to on when there is no context, and measure-only contexts never
            // split.
            bool flag2 = true;
            if (A_4 != null)
            {
                flag2 = A_4.IsSplitEnabled();
                if (A_4.IsMeasureOnly())
                    flag2 = false;
            }

            // The page count is recorded before notifying, so a cancel can remove every page at or
            // after that index.
            int mapItemId = layoutContext.Pages().Count;
            if (le is AnnotationParent)
            {
                RenderState startState = new RenderState(false, layoutContext.Pages().IndexOf(le as AnnotationParent), layoutContext);
                if (A_4 != null && A_4.GetListener() != null)
                    A_4.GetListener().Notify(startState);
                if (startState.IsCancelled())
                {
                    while (mapItemId < layoutContext.Pages().Count)
                        layoutContext.Pages().Remove(layoutContext.Pages().GetAt(mapItemId));
                    return null;
                }
            }

            int num4 = -1;
            RectangleF destRect = RectangleF.Empty;
            bool flag3 = true;
            // Worked example: with total height 500 and a first offset of 300, the first slice is
            // min(300, 500) = 300. If the next page's offset is 800, the second slice is min(800,
            // 500 - 300) = 200, and num3 then reaches 1100, which ends the loop.
            while (num3 < num2)
            {
                RepeatingCanvasRenderer renderer = ft1 as RepeatingCanvasRenderer;
                float num6 = Math.Min(num, num2 - num3);
                // Only the first slice starts at A_0. Later slices keep its X and start at Y 0 on
                // their page.
                RectangleF rectangleF2 = new RectangleF(flag3 ? A_0 : new PointF(A_0.X, 0f),
                    new SizeF(A_1.Width, num6));
                // When the context clips to its bounds, each slice's rectangle replaces A_5 for
                // that pass.
                if (A_4 != null && A_4.UsesBoundsAsClip() && !A_4.IsMeasureOnly())
                    A_5 = rectangleF2;
                destRect = rectangleF2;
                if (le is AnnotationParent)
                    num4 = layoutContext.Pages().IndexOf(le as AnnotationParent);
                if (A_4 != null)
                {
                    A_4.SetBounds(destRect);
                    A_4.SetPageIndex(num4);
                }
                LayoutBox val3 = new LayoutBox(num4, destRect, -1, layoutContext);
                if (A_4 != null && A_4.GetListener() != null)
                    A_4.GetListener().Notify(val3);

                renderer.BuildLayout(A_0, A_1, A_2, A_3, A_4, A_5);

                ImageRegion val4 = new ImageRegion(num4, destRect, -1, layoutContext);
                if (A_4 != null)
                {
                    if (A_4.GetListener() != null)
                        A_4.GetListener().Notify(val4);
                }

                // The loop stops after one pass unless splitting is on and this renderer's own
                // context is an AnnotationParent.
                if (!flag2 || !(this.context is AnnotationParent))
                    break;
                // The full page offset is added here, not the slice height.
                num3 += num;
                if (!flag || !(num3 < num2))
                    break;

                bool pointIsInside = false;
                mapItemId = layoutContext.Pages().Count;
                if (le is AnnotationParent)
                {
                    int nextIndex = layoutContext.Pages().IndexOf(le as AnnotationParent) + 1;
                    // The flag is true when a new page is forced or when the next index is past
                    // the last existing page.
                    pointIsInside = forceNewPage || nextIndex > mapItemId - 1;
                }
                le = this.ResolvePage(le, forceNewPage);
                int num9 = le is AnnotationParent ? layoutContext.Pages().IndexOf(le as AnnotationParent) : -1;
                RenderState val5 = new RenderState(pointIsInside, num9, layoutContext);
                if (A_4 != null && A_4.GetListener() != null)
                    A_4.GetListener().Notify(val5);
                if (val5.IsCancelled())
                {
                    // Pages are removed from the later of the resolved page index and the recorded
                    // count. When ResolvePage gave no AnnotationParent (index -1), the recorded
                    // count is used.
                    int firstRemoved = Math.Max(num9, mapItemId);
                    while (firstRemoved < layoutContext.Pages().Count)
                        layoutContext.Pages().Remove(layoutContext.Pages().GetAt(firstRemoved));
                    return null;
                }

                // A negative Y makes the next BuildLayout shift the header up by the height
                // already placed. PointF is a value type, so the caller's point does not change.
                A_0.Y = -num3;
                // The offset for the next slice comes from the new page's renderer, measured from
                // its top.
                num = le.GetRenderer().ComputeVerticalOffset(0f, A_4);
                ft1 = le.GetRenderer();
                flag3 = false;
            }
            return A_2;
        }
    }
}
