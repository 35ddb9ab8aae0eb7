/*
 * Forwards text, glyph and fill drawing to one or more output canvases. Each drawing method builds
 * a RenderContext through CanvasHelper, calls RenderPathSegments, and then writes. When isVisible
 * is false the target is the page; otherwise it is every canvas in headerElements. In both cases
 * the canvases of every curveSegments and imageLayers entry are also written. The fill methods and
 * DrawGlyphs return early when the brush is judged invisible or when the fill pattern reports type
 * 0.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer2 : CanvasRendererBase
    {
        public void DrawText(string text, ushort[] glyphs, bool useGlyphs, Font font, FontSpec fontSpec, bool useFontSpec, Brush brush, RectangleF layoutRectangle, StringFormat format, float characterSpacing, bool applyClip, RectangleF clipRectangle)
        {
            // Text is required only when glyphs are not used, and glyphs only when they are.
            // Likewise, font is required only without a fontSpec. Every failed check throws a
            // plain Exception.
            if (!useGlyphs && text == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            if (useGlyphs && glyphs == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            if (!useFontSpec && font == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            if (useFontSpec && fontSpec == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            if (brush == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            if (format == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));

            RenderContext context = CanvasHelper.CreateTextContext(this, brush, format);
            PdfColor2 fillColor = context.GetFillColor();
            // A non-empty fill color is moved into the text color and the fill is cleared, so the
            // brush colors the glyphs themselves.
            if (!fillColor.IsEmpty())
            {
                context.SetTextColor(context.GetFillColor());
                context.SetFillColor(PdfColor2.Empty());
            }
            // The extra spacing is added to the value the context already holds, for example 0.5
            // plus 1.0 gives 1.5.
            context.SetCharacterSpacing(context.GetCharacterSpacing() + characterSpacing);

            TextFont textFont;
            // The font source is chosen by priority: fontSpec first, then glyphs, then text with
            // font.
            if (useFontSpec)
                textFont = this.CreateFromSource(fontSpec);
            else if (useGlyphs)
                textFont = this.CreateGlyphResource(glyphs, font);
            else
                textFont = this.CreateFontResource(text, font);

            // The font resource is registered once, on the page or on the first header element's
            // canvas. The curve and image-layer canvases receive no registration here.
            if (!this.isVisible)
            {
                textFont.SetResourceName(this.Page().RegisterFont(textFont.GetFontObject(), this.Page().GetResources(), LayoutSettings.Font));
            }
            else if (this.headerElements != null && this.headerElements.Length != 0)
            {
                ClipRegion[] elements = this.headerElements;
                textFont.SetResourceName(elements[0].GetCanvas().RegisterFont(textFont.GetFontObject(), elements[0].GetCanvas().GetResources(), LayoutSettings.Font));
            }

            this.RenderPathSegments();
            // The caller's width is discarded and replaced by a very large value before any write.
            layoutRectangle.Width = 2.1474836e+09f;

            if (!this.isVisible)
            {
                this.Page().WriteText(layoutRectangle, text, glyphs, useGlyphs, textFont, context, clipRectangle, applyClip);
            }
            else if (this.headerElements != null && this.headerElements.Length != 0)
            {
                foreach (ClipRegion element in this.headerElements)
                    element.GetCanvas().WriteText(layoutRectangle, text, glyphs, useGlyphs, textFont, context, clipRectangle, applyClip);
            }

            // Curve and image-layer canvases are written whether or not isVisible is set, so one
            // call can reach several targets.
            if (this.curveSegments != null)
            {
                foreach (BandRun run in this.curveSegments)
                    run.GetCanvas().WriteText(layoutRectangle, text, glyphs, useGlyphs, textFont, context, clipRectangle, applyClip);
            }

            if (this.imageLayers != null)
            {
                foreach (DecorationRun run in this.imageLayers)
                    run.GetCanvas().WriteText(layoutRectangle, text, glyphs, useGlyphs, textFont, context, clipRectangle, applyClip);
            }
        }

        public void EndGraphicsContainer(GraphicsContainer container)
        {
            if (container == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

            // Only the first call with isDirty false runs LoadSegments an extra time. LoadSegments
            // always runs before the graphics container is ended.
            if (!this.isDirty)
            {
                this.LoadSegments();
                this.isDirty = true;
            }

            this.LoadSegments();
            GetGraphics().EndContainer(container);
            // Records that a container was closed; the flag is set only after EndContainer
            // returns.
            this.containerClosed = true;
        }

        public void FillPolygon(Brush brush, PointF[] points, FillMode fillMode, float tension)
        {
        }

        public void FillRectangle(Brush brush, RectangleF rectangle)
        {
            if (brush == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            // An invisible brush returns before RenderPathSegments, so nothing is flushed or
            // drawn.
            if (CanvasHelper.IsBrushInvisible(this, brush))
                return;

            RenderContext context = CanvasHelper.CreateFillContext(this, brush);
            // A null context is not rejected here and is passed on to ApplyToRectangle.
            if (context != null && context.GetFillPattern() != null && context.GetFillPattern().GetPatternType() == 0)
                return;

            this.RenderPathSegments();
            this.ApplyToRectangle(rectangle, context);
        }

        public void FillPath(Brush brush, GraphicsPath path)
        {
            if (brush == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            if (path == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            if (CanvasHelper.IsBrushInvisible(this, brush))
                return;

            RenderContext context = CanvasHelper.CreateFillContext(this, brush);
            // Same early exit as FillRectangle: a fill pattern of type 0 skips the fill entirely.
            if (context != null && context.GetFillPattern() != null && context.GetFillPattern().GetPatternType() == 0)
                return;

            this.RenderPathSegments();
            this.ApplyToPath(path, context);
        }

        /// <summary>
        /// Unlike the other methods, brush is not checked for null before CanvasHelper receives it.
        /// </summary>
        public void DrawGlyphs(Brush brush, float x, float y, float width, float height, float offsetX, float offsetY)
        {
            RectangleF bounds = new RectangleF(x, y, width, height);
            // Offsets are negated before use, for example offsetX 5 becomes -5.
            offsetX *= -1f;
            offsetY *= -1f;

            if (CanvasHelper.IsBrushInvisible(this, brush))
                return;

            RenderContext context = CanvasHelper.CreateFillContext(this, brush);
            if (context != null && context.GetFillPattern() != null && context.GetFillPattern().GetPatternType() == 0)
                return;

            this.RenderPathSegments();

            if (!this.isVisible)
            {
                // CurrentBounds is evaluated again for every target canvas rather than once per
                // call.
                this.Page().WriteGlyphs(bounds, offsetX, offsetY, context, this.CurrentBounds());
            }
            else if (this.headerElements != null && this.headerElements.Length != 0)
            {
                foreach (ClipRegion element in this.headerElements)
                    element.GetCanvas().WriteGlyphs(bounds, offsetX, offsetY, context, this.CurrentBounds());
            }

            if (this.curveSegments != null)
            {
                foreach (BandRun run in this.curveSegments)
                    run.GetCanvas().WriteGlyphs(bounds, offsetX, offsetY, context, this.CurrentBounds());
            }

            if (this.imageLayers != null)
            {
                foreach (DecorationRun run in this.imageLayers)
                    run.GetCanvas().WriteGlyphs(bounds, offsetX, offsetY, context, this.CurrentBounds());
            }
        }
    }
}
