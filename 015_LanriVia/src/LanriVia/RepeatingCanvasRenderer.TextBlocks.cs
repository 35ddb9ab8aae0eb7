/*
 * Draws arc outlines, pie-style wedges and text blocks inside rectangles for this renderer. The
 * public overloads only build a RectangleF, fill in a null canvas or an empty clip, and pass the
 * work to RenderTextLines (open arc), RenderClippedTextLines (wedge closed through the centre) or
 * RenderText (strings). Both arc paths run the same steps in order: an early-out check, canvas
 * bounds and parent, two rectangle transforms, curve building, optional clip setup, then writing
 * the path and restoring state. The text methods reject null text or font before rendering and
 * return RenderText's string.
 */
using System;
using System.Collections;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
    {
        public void DrawTextBlock(float x, float y, float width, float height, float startAngle, float sweepAngle, RenderContext canvas)
        {
            // The clip is left empty further down the chain, so no clip setup or restore is done.
            DrawTextRectangle(new RectangleF(x, y, width, height), startAngle, sweepAngle, canvas);
        }

        public void DrawTextBlockWithoutCanvas(float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            DrawTextBlock(x, y, width, height, startAngle, sweepAngle, null);
        }

        public void DrawTextRectangleWithoutCanvas(RectangleF rect, float startAngle, float sweepAngle)
        {
            DrawTextRectangle(rect, startAngle, sweepAngle, null);
        }

        public void DrawTextRectangle(RectangleF rect, float startAngle, float sweepAngle, RenderContext canvas)
        {
            RenderTextLines(rect, startAngle, sweepAngle, canvas, RectangleF.Empty);
        }

        public void RenderTextLines(RectangleF rect, float startAngle, float sweepAngle, RenderContext canvas, RectangleF clip)
        {
            // When PaintRectangle returns true, it has handled the request and nothing else is
            // written.
            if (PaintRectangle(rect, startAngle, sweepAngle, canvas, clip))
                return;

            if (canvas != null)
            {
                // The bounds height is capped by GetVerticalOffset. For example, with a height of
                // 200 and an offset of 150, the bounds get height 150.
                canvas.SetBounds(new RectangleF(rect.X, rect.Y, rect.Width, Math.Min(rect.Height, GetVerticalOffset(rect.Y))));
                // A parent is set only when Canvas() is an AnnotationParent. Otherwise the canvas
                // keeps whatever parent it already had.
                AnnotationParent parent = (object)Canvas() as AnnotationParent;
                if (parent != null)
                    canvas.SetParent(layoutContext.GetObjectTable().GetReference(parent));
            }

            // RenderElement receives the rectangle before either transform is applied.
            RenderElement(canvas, rect);
            // The transforms are chained: TransformRectangle works on the result of
            // TransformRectangle2, so swapping them can change the final geometry.
            rect = TransformRectangle2(rect);
            rect = TransformRectangle(rect);
            // The corners are passed with Y swapped, so the first point is (X, Y+Height) and the
            // second is (X+Width, Y). Each list entry is a float array: indexes 0–1 hold its start
            // point, and 2–7 hold two control points and an end point.
            ArrayList curves = BuildArcCurves(rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y, startAngle, sweepAngle);
            // An empty list returns after the bounds and RenderElement work is already done, but
            // before any path output or FinishPage.
            if (curves.Count == 0)
                return;

            float[] segment = (float[])curves[0];

            // HasVisibleArea is called again with the same arguments after the path. That second
            // call runs the restore step that pairs with the clip setup here.
            if (HasVisibleArea(clip, canvas))
            {
                RenderCanvasRect(canvas, clip);
                DrawBorders(canvas, clip);
            }

            // The canvas transform is applied before any coordinates are written, so it covers the
            // whole path.
            if (canvas != null)
                ApplyPageTransform(canvas.GetTransform());

            WriteElement(canvas);
            WriteCoordinates(segment[0], segment[1]);
            // Only the first segment's start point is written. After that, every segment adds just
            // its control points and end point, continuing from the previous end.
            for (int i = 0; i < curves.Count; i++)
            {
                segment = (float[])curves[i];
                WriteCurveOperands(segment[2], segment[3], segment[4], segment[5], segment[6], segment[7]);
            }

            if (canvas != null)
            {
                PdfColor2 fillColor = canvas.GetFillColor();
                // WriteSpacing runs only when the canvas has a non-empty fill colour or a fill
                // pattern. With no canvas it is skipped.
                if (!fillColor.IsEmpty() || canvas.GetFillPattern() != null)
                    WriteSpacing();
            }

            WriteElementReversed(canvas);

            if (HasVisibleArea(clip, canvas))
                ApplyPageState(canvas);

            // FinishPage is reached only when at least one curve was built.
            FinishPage();
        }

        public void DrawClippedTextBlock(float x, float y, float width, float height, float startAngle, float sweepAngle, RenderContext canvas)
        {
            DrawClippedTextRectangle(new RectangleF(x, y, width, height), startAngle, sweepAngle, canvas);
        }

        public void DrawClippedTextBlockWithoutCanvas(float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            DrawClippedTextBlock(x, y, width, height, startAngle, sweepAngle, null);
        }

        public void DrawClippedTextRectangleWithoutCanvas(RectangleF rect, float startAngle, float sweepAngle)
        {
            DrawClippedTextRectangle(rect, startAngle, sweepAngle, null);
        }

        public void DrawClippedTextRectangle(RectangleF rect, float startAngle, float sweepAngle, RenderContext canvas)
        {
            RenderClippedTextLines(rect, startAngle, sweepAngle, canvas, RectangleF.Empty);
        }

        /// <summary>
        /// This is the same sequence as RenderTextLines, with two differences: the path starts at
        /// the rectangle's centre and goes to the arc start through WriteCoordinates2, and
        /// WriteSpacing is always called.
        /// </summary>
        public void RenderClippedTextLines(RectangleF rect, float startAngle, float sweepAngle, RenderContext canvas, RectangleF clip)
        {
            if (PaintRectangle(rect, startAngle, sweepAngle, canvas, clip))
                return;

            if (canvas != null)
            {
                canvas.SetBounds(new RectangleF(rect.X, rect.Y, rect.Width, Math.Min(rect.Height, GetVerticalOffset(rect.Y))));
                AnnotationParent parent = (object)Canvas() as AnnotationParent;
                if (parent != null)
                    canvas.SetParent(layoutContext.GetObjectTable().GetReference(parent));
            }

            RenderElement(canvas, rect);
            rect = TransformRectangle2(rect);
            rect = TransformRectangle(rect);
            ArrayList curves = BuildArcCurves(rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y, startAngle, sweepAngle);
            if (curves.Count == 0)
                return;

            float[] segment = (float[])curves[0];

            if (HasVisibleArea(clip, canvas))
            {
                RenderCanvasRect(canvas, clip);
                DrawBorders(canvas, clip);
            }

            if (canvas != null)
                ApplyPageTransform(canvas.GetTransform());

            WriteElement(canvas);
            // The centre is taken from the transformed rectangle. For example, X=10, Y=20, W=100,
            // H=40 gives the point (60, 40).
            WriteCoordinates(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
            WriteCoordinates2(segment[0], segment[1]);
            for (int i = 0; i < curves.Count; i++)
            {
                segment = (float[])curves[i];
                WriteCurveOperands(segment[2], segment[3], segment[4], segment[5], segment[6], segment[7]);
            }

            // Unlike the open-arc path, this call does not depend on the canvas fill.
            WriteSpacing();
            WriteElementReversed(canvas);

            if (HasVisibleArea(clip, canvas))
                ApplyPageState(canvas);

            FinishPage();
        }

        public string FormatTextInRect(float x, float y, float width, float height, string text, TextFont font, RenderContext canvas)
        {
            // A null text or font throws a plain Exception before any rendering happens.
            if (text == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            if (font == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

            RectangleF rect = new RectangleF(x, y, width, height);
            return RenderText(rect, text, font, canvas, RectangleF.Empty);
        }

        /// <summary>
        /// This overload does no null checks of its own. It passes a null canvas and an empty clip
        /// straight to RenderText.
        /// </summary>
        public string FormatTextInRectWithoutCanvas(float x, float y, float width, float height, string text, TextFont font)
        {
            RectangleF rect = new RectangleF(x, y, width, height);
            return RenderText(rect, text, font, null, RectangleF.Empty);
        }

        public string FormatClippedTextInRect(float x, float y, float width, float height, string text, TextFont font, RectangleF clip)
        {
            if (text == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            if (font == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

            RectangleF rect = new RectangleF(x, y, width, height);
            // The clip is used here even though no canvas is passed.
            return RenderText(rect, text, font, null, clip);
        }

        public string FormatClippedTextInRectOnCanvas(float x, float y, float width, float height, string text, TextFont font, RenderContext canvas, RectangleF clip)
        {
            if (text == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            if (font == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

            RectangleF rect = new RectangleF(x, y, width, height);
            return RenderText(rect, text, font, canvas, clip);
        }

        public string FormatTextWithAutoHeight(float x, float y, float width, string text, TextFont font, RenderContext canvas, RectangleF clip)
        {
            if (text == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            if (font == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

            // Only the measured height is used. The rectangle keeps the caller's width, so the
            // text is laid out in the same width it was measured with.
            SizeF size = MeasureWrappedText(text, font, width, canvas);
            RectangleF rect = new RectangleF(x, y, width, size.Height);
            return RenderText(rect, text, font, canvas, clip);
        }

        public string FormatTextAtPoint(PointF location, SizeF size, string text, TextFont font)
        {
            if (text == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            if (font == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

            // The rectangle's top-left corner comes from location and its dimensions come from
            // size.
            RectangleF rect = new RectangleF(location, size);
            return RenderText(rect, text, font, null, RectangleF.Empty);
        }

        public string FormatTextAtPointOnCanvas(PointF location, SizeF size, string text, TextFont font, RenderContext canvas)
        {
            if (text == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            if (font == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));

            RectangleF rect = new RectangleF(location, size);
            // This is the same as FormatTextAtPoint, except the caller's canvas is passed through.
            return RenderText(rect, text, font, canvas, RectangleF.Empty);
        }
    }
}
