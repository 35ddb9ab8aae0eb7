/*
 * Flushes pending layout work to every active output page and provides two helpers used while
 * stroking lines and fitting text. ProcessDrawQueue does nothing unless IsClosed is set, which
 * CloseContainer does, and it clears that flag when it finishes, so each close is drawn once. Each
 * draw goes either to the primary Renderer or, when UseFallbackRenderer is set, to a set of pages,
 * plus the extra item pages that are drawn in both modes. DrawLineEnds adds a round or triangular
 * cap at a line end, and DrawPageContent measures text and shrinks the context scale when the text
 * is too wide.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Data.Common;
using System.Resources;

namespace LanriVia
{
    internal partial class BrushedImagePainter : RenderBase
    {
        /// <summary>
        /// Opens a draw pass on every target page using the current graphics transform, draws the
        /// paths, then closes the pass on the same pages in the same order.
        /// </summary>
        private void ProcessDrawQueue()
        {
            // IsClosed gates the whole pass: CloseContainer sets it and the end of this method
            // clears it, so a second call without a new close returns at once.
            if (!IsClosed)
            {
                return;
            }

            // BuildLayout runs here only if CloseContainer did not already build and flag the
            // layout; otherwise the flag is consumed so the next pass builds again.
            if (!IsFlattened)
            {
                BuildLayout();
            }
            else
            {
                IsFlattened = false;
            }

            ResetElements();
            TransformMatrix matrix = new TransformMatrix();
            // Every BeginDraw below receives this one matrix, so all pages share the transform in
            // force at the start of the pass.
            matrix.SetCurrentMatrix(CurrentGraphics().Transform);

            if (!UseFallbackRenderer)
            {
                Renderer().BeginDraw(matrix);
            }
            else
            {
                TextFragment[] fragments = CurrentPath.GetOverlay().Items;
                if (fragments != null && fragments.Length != 0)
                {
                    for (int i = 0; i < fragments.Length; i++)
                    {
                        fragments[i].Page.BeginDraw(matrix);
                    }
                }
            }

            TableCell[] cells = CurrentPath.GetWatermark().Children;
            if (cells != null)
            {
                for (int i = 0; i < cells.Length; i++)
                {
                    cells[i].Page.BeginDraw(matrix);
                }
            }

            TableColumn[] columns = CurrentPath.GetBorder().Layers;
            if (columns != null)
            {
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i].Page.BeginDraw(matrix);
                }
            }

            // Paths are drawn only under an identity transform; with any other transform the
            // Begin/End bracket still runs but nothing is drawn inside it.
            if (CurrentGraphics().Transform.IsIdentity)
            {
                DrawPaths();
            }

            // The EndDraw calls mirror the BeginDraw calls so every page that opened a pass also
            // closes it; the overlay items are fetched again, while the watermark cells and border
            // columns reuse the arrays read above.
            if (!UseFallbackRenderer)
            {
                Renderer().EndDraw();
            }
            else
            {
                TextFragment[] fragments = CurrentPath.GetOverlay().Items;
                if (fragments != null && fragments.Length != 0)
                {
                    for (int i = 0; i < fragments.Length; i++)
                    {
                        fragments[i].Page.EndDraw();
                    }
                }
            }

            if (cells != null)
            {
                for (int i = 0; i < cells.Length; i++)
                {
                    cells[i].Page.EndDraw();
                }
            }

            if (columns != null)
            {
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i].Page.EndDraw();
                }
            }

            // Clearing the flag makes later calls from the draw and fill methods return at once
            // from this method until the next container close.
            IsClosed = false;
        }

        /// <summary>
        /// Draws the cap for the segment from points[previousIndex] to points[endIndex]; only Round
        /// and Triangle caps draw anything, and every other cap returns without output.
        /// </summary>
        private void DrawLineEnds(LineCap lineCap, PointF[] points, int previousIndex, int endIndex, float width, RenderContext context)
        {
            if (lineCap == LineCap.Round)
            {
                if (!UseFallbackRenderer)
                {
                    // A circle at the end point, sized by the pen width, covers the line end.
                    Renderer().DrawCircleWithPen(points[endIndex], width, 0f, 0f, context);
                }
                else if (Segments != null && Segments.Length != 0)
                {
                    for (int i = 0; i < Segments.Length; i++)
                    {
                        Segments[i].Page.DrawCircleWithPen(points[endIndex], width, 0f, 0f, context);
                    }
                }

                if (textItems != null)
                {
                    for (int i = 0; i < textItems.Length; i++)
                    {
                        textItems[i].Page.DrawCircleWithPen(points[endIndex], width, 0f, 0f, context);
                    }
                }

                if (imageItems != null)
                {
                    for (int i = 0; i < imageItems.Length; i++)
                    {
                        imageItems[i].Page.DrawCircleWithPen(points[endIndex], width, 0f, 0f, context);
                    }
                }

                return;
            }

            if (lineCap != LineCap.Triangle)
            {
                return;
            }

            // The triangle uses the unit direction of the last segment scaled by width. Example:
            // previous (0,0), end (10,0) and width 2 give left (10,-2), right (10,2) and tip
            // (12,0), so the tip reaches one width past the end.
            PointF end = points[endIndex];
            PointF previous = points[previousIndex];
            float endX = end.X;
            float endY = end.Y;
            float deltaX = endX - previous.X;
            float deltaY = endY - previous.Y;
            float length = (float)Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
            float unitX = deltaX / length;
            float scaledY = deltaY / length * width;
            float scaledX = unitX * width;
            PointF left = new PointF(endX + scaledY, endY - scaledX);
            PointF right = new PointF(endX - scaledY, endY + scaledX);
            PointF tip = new PointF(endX + scaledX, endY + scaledY);
            PointF[] triangle = new PointF[] { left, tip, right };

            if (!UseFallbackRenderer)
            {
                Renderer().DrawPolygonOnCanvas(triangle, context);
            }
            else if (Segments != null && Segments.Length != 0)
            {
                for (int i = 0; i < Segments.Length; i++)
                {
                    Segments[i].Page.DrawPolygonOnCanvas(triangle, context);
                }
            }

            if (textItems != null)
            {
                for (int i = 0; i < textItems.Length; i++)
                {
                    textItems[i].Page.DrawPolygonOnCanvas(triangle, context);
                }
            }

            if (imageItems != null)
            {
                for (int i = 0; i < imageItems.Length; i++)
                {
                    imageItems[i].Page.DrawPolygonOnCanvas(triangle, context);
                }
            }
        }

        /// <summary>
        /// Measures text in font and, when it is wider than a bounded box, sets the context scale
        /// so it fits; the three null checks throw before any measuring.
        /// </summary>
        private void DrawPageContent(string text, FontHandle font, RectangleF bounds, RenderContext context)
        {
            SizeF size = default(SizeF);
            float percent;
            int stringKey = 0;

            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
            }

            if (font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
            }

            if (context == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
            }

            size = SizeF.Empty;
            // Only one measurement is taken: from the primary renderer, or from the first segment
            // in fallback mode. With no segments the size stays empty and no scaling happens.
            if (!UseFallbackRenderer)
            {
                size = Renderer().MeasureTextBlock(text, font, context);
            }
            else if (Segments != null && Segments.Length != 0)
            {
                size = Segments[0].Page.MeasureTextBlock(text, font, context);
            }

            // The upper limit excludes the 2147483647f width that DrawGlyphs assigns, because that
            // literal is the same float, so an unbounded box is never scaled. Example: a bounds
            // width of 50 and a measured width of 200 give a scale of 25 percent.
            if (bounds.Width > 0f && bounds.Width < 2.1474836E+09f && size.Width > bounds.Width)
            {
                percent = bounds.Width / size.Width * 100f;
                percent = PdfHelper.RoundTo3(percent);
                context.SetScale(percent);
            }
        }
    }
}
