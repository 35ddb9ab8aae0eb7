/*
 * Implements text, rectangle and path fills for the painter, and the container close that triggers
 * drawing. Each drawing method checks its arguments, builds a RenderContext through
 * PdfContentBuilder, and calls ProcessDrawQueue so a closed container is drawn first. It then
 * sends the call to the primary Renderer or, in fallback mode, to every segment page, and in both
 * modes to every text and image item page. CloseContainer builds the layout and sets IsClosed,
 * which is what lets the next ProcessDrawQueue run.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class BrushedImagePainter : RenderBase
    {
        /// <summary>
        /// Draws text either as a string or as glyph indices (useGlyphs), in a font taken from a
        /// Font or a FontDescriptor (useFontDescriptor). Only the argument the flags select must be
        /// non-null, along with brush and format.
        /// </summary>
        public void DrawGlyphs(string text, ushort[] glyphs, bool useGlyphs, Font font, FontDescriptor fontDescriptor, bool useFontDescriptor, Brush brush, RectangleF bounds, StringFormat format, float spacing, bool flag, RectangleF clipBounds)
        {
            if (!useGlyphs && text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            if (useGlyphs && glyphs == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            if (!useFontDescriptor && font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            if (useFontDescriptor && fontDescriptor == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            if (brush == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            if (format == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            RenderContext context = PdfContentBuilder.CreateTextFill(this, brush, format);
            PdfColor2 fillColor = context.GetShadow();
            // Together these two calls leave the context with no shadow whenever one was set.
            if (!fillColor.IsEmpty)
            {
                context.SetShadow(context.GetShadow());
                context.SetShadow(PdfColor2.Empty);
            }
            // spacing is added to the existing inset rather than replacing it.
            context.SetInset(context.GetInset() + spacing);
            FontHandle fontHandle = null;
            // The font handle comes from the descriptor when that is selected, otherwise from a
            // glyph run or a text run built with the Font.
            if (useFontDescriptor)
            {
                fontHandle = this.CreateFromSource(fontDescriptor);
            }
            else
            {
                fontHandle = useGlyphs ? this.CreateGlyphRun(glyphs, font) : this.CreateTextRun(text, font);
            }
            // Flushing the queue first means a closed container's content is sent to the pages
            // before this text.
            this.ProcessDrawQueue();
            // The width is made effectively unbounded before the text goes to every page;
            // RectangleF is a struct passed by value, so the caller's rectangle is unchanged.
            bounds.Width = 2147483647f;
            if (!this.UseFallbackRenderer)
            {
                this.Renderer().RenderContent(bounds, text, glyphs, useGlyphs, fontHandle, context, clipBounds, flag);
            }
            else if (this.Segments != null && this.Segments.Length != 0)
            {
                TextFragment[] segments = this.Segments;
                for (int i = 0; i < segments.Length; i++)
                {
                    segments[i].Page.RenderContent(bounds, text, glyphs, useGlyphs, fontHandle, context, clipBounds, flag);
                }
            }
            if (this.textItems != null)
            {
                TableCell[] cells = this.textItems;
                for (int i = 0; i < cells.Length; i++)
                {
                    cells[i].Page.RenderContent(bounds, text, glyphs, useGlyphs, fontHandle, context, clipBounds, flag);
                }
            }
            if (this.imageItems != null)
            {
                TableColumn[] columns = this.imageItems;
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i].Page.RenderContent(bounds, text, glyphs, useGlyphs, fontHandle, context, clipBounds, flag);
                }
            }
        }

        /// <summary>
        /// Ends a graphics container and marks the painter closed, so the next drawing call flushes
        /// the queue through ProcessDrawQueue; a null container throws.
        /// </summary>
        public override void CloseContainer(GraphicsContainer container)
        {
            if (container == null)
            {
                throw new Exception("You have used one or more repeating canvas instances; for each one you need to call this method once before clearing the canvas");
            }
            // If the layout is not already flattened, it is built and flagged here, so
            // ProcessDrawQueue consumes the flag instead of building again. BuildLayout then runs
            // once more, unconditionally, before the container ends.
            if (!this.IsFlattened)
            {
                this.BuildLayout();
                this.IsFlattened = true;
            }
            this.BuildLayout();
            this.CurrentGraphics().EndContainer(container);
            this.IsClosed = true;
        }

        public override void FillPolygon(Brush brush, PointF[] points, FillMode fillMode, float tension)
        {
        }

        public override void FillRectangle(Brush brush, RectangleF rect)
        {
            if (brush == null)
            {
                throw new Exception("You can't take snapshots before clearing the canvas");
            }
            // A true result from IsBrushVisible ends the call without drawing anything.
            if (PdfContentBuilder.IsBrushVisible(this, brush))
            {
                return;
            }
            RenderContext context = PdfContentBuilder.CreateFill(this, brush);
            // A context whose item alignment holds no items also draws nothing, and the method
            // returns before the queue is flushed.
            if (context != null && context.GetItemAlignment() != null && context.GetItemAlignment().GetItemCount() == 0)
            {
                return;
            }
            this.ProcessDrawQueue();
            this.RenderRectangle(rect, context);
        }

        /// <summary>
        /// Uses the same checks and order as FillRectangle, and additionally needs a non-null path,
        /// which goes to RenderPath.
        /// </summary>
        public override void FillPath(Brush brush, GraphicsPath path)
        {
            if (brush == null)
            {
                throw new Exception("You can't take snapshots before clearing the canvas");
            }
            if (path == null)
            {
                throw new Exception("You can't take snapshot for an empty path");
            }
            if (PdfContentBuilder.IsBrushVisible(this, brush))
            {
                return;
            }
            RenderContext context = PdfContentBuilder.CreateFill(this, brush);
            if (context != null && context.GetItemAlignment() != null && context.GetItemAlignment().GetItemCount() == 0)
            {
                return;
            }
            this.ProcessDrawQueue();
            this.RenderPath(path, context);
        }

        /// <summary>
        /// Fills the rectangle at x, y of the given size on every page, passing the painter bounds
        /// to DrawRectCore. The same visibility and empty-alignment checks as FillRectangle apply
        /// before the queue is flushed.
        /// </summary>
        public void DrawTransformedRect(Brush brush, float x, float y, float width, float height, float offsetX, float offsetY)
        {
            RectangleF rect = new RectangleF(x, y, width, height);
            offsetX *= -1f;
            offsetY *= -1f;
            if (PdfContentBuilder.IsBrushVisible(this, brush))
            {
                return;
            }
            RenderContext context = PdfContentBuilder.CreateFill(this, brush);
            if (context != null && context.GetItemAlignment() != null && context.GetItemAlignment().GetItemCount() == 0)
            {
                return;
            }
            this.ProcessDrawQueue();
            if (!this.UseFallbackRenderer)
            {
                this.Renderer().DrawRectCore(rect, context, this.GetBounds());
            }
            else if (this.Segments != null && this.Segments.Length != 0)
            {
                TextFragment[] segments = this.Segments;
                for (int i = 0; i < segments.Length; i++)
                {
                    segments[i].Page.DrawRectCore(rect, context, this.GetBounds());
                }
            }
            if (this.textItems != null)
            {
                TableCell[] cells = this.textItems;
                for (int i = 0; i < cells.Length; i++)
                {
                    cells[i].Page.DrawRectCore(rect, context, this.GetBounds());
                }
            }
            if (this.imageItems != null)
            {
                TableColumn[] columns = this.imageItems;
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i].Page.DrawRectCore(rect, context, this.GetBounds());
                }
            }
        }
    }
}
