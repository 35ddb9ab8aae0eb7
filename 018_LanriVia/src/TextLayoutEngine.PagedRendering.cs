using System;
using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// Lays out and renders text, curves, lines, rectangles and element blocks on the current page.
    /// Text that does not fit on the current page continues on the following pages.
    /// </summary>
    internal partial class TextLayoutEngine : LayoutBase, IImageLayout
    {
        /// <summary>
        /// Wraps and renders a text inside the specified rectangle, continuing on the next pages
        /// while text or height remains.
        /// </summary>
        /// <param name="bounds">The rectangle where the text is placed.</param>
        /// <param name="text">The text to be drawn.</param>
        /// <param name="font">The font used to draw the text.</param>
        /// <param name="context">The drawing context.</param>
        /// <param name="clip">The clipping rectangle.</param>
        /// <returns>
        /// True if the text was laid out; false otherwise.
        /// </returns>
        protected bool RenderTextBox(System.Drawing.RectangleF bounds, string text, IFont font, DrawContext context, System.Drawing.RectangleF clip)
        {
            if (font == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString(" j", 10));
            if (text == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString(" j", 10));
            if (context == null)
                return false;
            if (text == string.Empty)
                return false;

            bool rendered = false;
            if (this.IsSuppressed(context))
                return rendered;

            bool visible = this.IsRectangleVisible(bounds);
            if (!this.IsDrawingEnabled(context) && !this.IsFlowEnabled(context))
            {
                if (!visible)
                    return rendered;
                rendered = true;
                return rendered;
            }
            if (!visible)
                return rendered;

            DocumentSettings settings;
            float remainingHeight = bounds.Height;
            if (this.IsDrawingEnabled(context))
            {
                settings = this.GetDocumentSettings();
                bounds.Y = 0f;
                bounds.Height = this.GetAvailableHeight(settings);
            }
            else
            {
                settings = this.contentSource;
                bounds.Height = this.GetRemainingHeight(bounds.Y);
            }

            DrawState previousState = context.GetDrawState();
            context.SetDrawState(DrawState.Rendering);
            do
            {
                remainingHeight -= bounds.Height;
                text = settings.GetLayoutEngine().FitTextCore(bounds, text, font, context, clip);
                if (text.Length != 0 || remainingHeight > 0f)
                {
                    settings = this.GetNextPageSettings(settings);
                    bounds.Y = 0f;
                    text = text.TrimStart(DradaVexPdf.PdfDocumentControl.DecryptString(" j", 10).ToCharArray());
                    SizeF textSize = this.MeasureWrappedText(text, font, bounds.Width, context);
                    remainingHeight = Math.Max(remainingHeight, textSize.Height);
                    bounds.Height = Math.Min(remainingHeight, this.GetAvailableHeight(settings));
                }
            }
            while (text.Length != 0 || remainingHeight > 0f);

            rendered = true;
            context.SetDrawState(previousState);
            return rendered;
        }

        /// <summary>
        /// Renders a text at the specified location.
        /// </summary>
        /// <param name="location">The location to draw the text.</param>
        /// <param name="text">The text to be drawn.</param>
        /// <param name="font">The font used to draw the text.</param>
        /// <param name="context">The drawing context.</param>
        /// <param name="clip">The clipping rectangle.</param>
        /// <returns>
        /// True if the text is visible; false otherwise.
        /// </returns>
        protected bool RenderTextAtPoint(System.Drawing.PointF location, string text, IFont font, DrawContext context, System.Drawing.RectangleF clip)
        {
            if (font == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString(" j", 14));
            if (context == null)
                return false;

            bool rendered = false;
            if (this.IsSuppressed(context))
                return rendered;

            bool visible = this.IsAreaVisible(location, this.MeasureText(text, font));
            if (!this.IsDrawingEnabled(context))
            {
                if (!visible)
                    return rendered;
                rendered = true;
                return rendered;
            }
            if (!visible)
                return rendered;

            DocumentSettings settings = this.GetDocumentSettings();
            DrawState previousState = context.GetDrawState();
            context.SetDrawState(DrawState.Rendering);
            location = this.TransformPoint(location);
            settings.GetLayoutEngine().DrawTextCore(location, text, font, context, clip);
            rendered = true;
            context.SetDrawState(previousState);
            return rendered;
        }

        /// <summary>
        /// Renders a span inside the specified rectangle.
        /// </summary>
        /// <param name="bounds">The bounding rectangle of the span.</param>
        /// <param name="first">The first span value.</param>
        /// <param name="second">The second span value.</param>
        /// <param name="context">The drawing context.</param>
        /// <param name="clip">The clipping rectangle.</param>
        /// <returns>
        /// True if the rectangle is visible; false otherwise.
        /// </returns>
        protected bool RenderSpanBox(System.Drawing.RectangleF bounds, float first, float second, DrawContext context, System.Drawing.RectangleF clip)
        {
            bool rendered = false;
            if (context == null)
                return false;
            if (this.IsSuppressed(context))
                return rendered;

            bool visible = this.IsRectangleVisible(bounds);
            if (!this.IsDrawingEnabled(context))
            {
                if (!visible)
                    return rendered;
                rendered = true;
                return rendered;
            }
            if (!visible)
                return rendered;

            DocumentSettings settings = this.GetDocumentSettings();
            DrawState previousState = context.GetDrawState();
            context.SetDrawState(DrawState.Rendering);
            bounds = this.TransformRectangle(bounds);
            settings.GetLayoutEngine().DrawLayoutText(bounds, first, second, context, clip);
            rendered = true;
            context.SetDrawState(previousState);
            return rendered;
        }

        /// <summary>
        /// Renders a curve segment defined by four points.
        /// </summary>
        /// <param name="start">The start point of the curve.</param>
        /// <param name="control1">The first control point.</param>
        /// <param name="control2">The second control point.</param>
        /// <param name="end">The end point of the curve.</param>
        /// <param name="context">The drawing context.</param>
        /// <param name="clip">The clipping rectangle.</param>
        /// <returns>
        /// True if the curve is visible; false otherwise.
        /// </returns>
        protected bool RenderCurveSegment(System.Drawing.PointF start, System.Drawing.PointF control1, System.Drawing.PointF control2, System.Drawing.PointF end, DrawContext context, System.Drawing.RectangleF clip)
        {
            bool rendered = false;
            if (context == null)
                return false;
            if (this.IsSuppressed(context))
                return rendered;

            bool visible = this.AreCurvePointsVisible(start, control1, control2, end);
            if (!this.IsDrawingEnabled(context))
            {
                if (!visible)
                    return rendered;
                rendered = true;
                return rendered;
            }
            if (!visible)
                return rendered;

            DocumentSettings settings = this.GetDocumentSettings();
            DrawState previousState = context.GetDrawState();
            context.SetDrawState(DrawState.Rendering);
            this.TransformCurvePoints(ref start, ref control1, ref control2, ref end);
            settings.GetLayoutEngine().DrawCurveCore(start, control1, control2, end, context, clip);
            rendered = true;
            context.SetDrawState(previousState);
            return rendered;
        }

        /// <summary>
        /// Renders a pair of elements at the specified location and size.
        /// </summary>
        /// <param name="location">The location of the elements.</param>
        /// <param name="size">The size of the area.</param>
        /// <param name="firstElement">The first element.</param>
        /// <param name="secondElement">The second element.</param>
        /// <param name="context">The drawing context.</param>
        /// <param name="clip">The clipping rectangle.</param>
        /// <returns>
        /// True if the area is visible; false otherwise.
        /// </returns>
        protected bool RenderBlockPair(System.Drawing.PointF location, System.Drawing.SizeF size, ElementBox firstElement, ElementBox secondElement, DrawContext context, System.Drawing.RectangleF clip)
        {
            if (firstElement == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString(" j", 17));
            if (secondElement == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString(" j", 17));
            if (context == null)
                return false;

            bool rendered = false;
            if (this.IsSuppressed(context))
                return rendered;

            bool visible = this.IsAreaVisible(location, size);
            if (!this.IsDrawingEnabled(context))
            {
                if (!visible)
                    return rendered;
                rendered = true;
                return rendered;
            }
            if (!visible)
                return rendered;

            DocumentSettings settings = this.GetDocumentSettings();
            DrawState previousState = context.GetDrawState();
            context.SetDrawState(DrawState.Rendering);
            location = this.TransformPoint(location);
            settings.GetLayoutEngine().LayoutElementsInRect(location, size, firstElement, secondElement, context, clip);
            rendered = true;
            context.SetDrawState(previousState);
            return rendered;
        }

        /// <summary>
        /// Renders an element at the specified location and size.
        /// </summary>
        /// <param name="location">The location of the element.</param>
        /// <param name="element">The element to be rendered.</param>
        /// <param name="size">The size of the element.</param>
        /// <param name="context">The drawing context.</param>
        /// <param name="clip">The clipping rectangle.</param>
        /// <returns>
        /// True if the element is visible; false otherwise.
        /// </returns>
        protected bool RenderBlock(System.Drawing.PointF location, ElementBox element, System.Drawing.SizeF size, DrawContext context, System.Drawing.RectangleF clip)
        {
            if (element == null)
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString(" j", 7));
            if (context == null)
                return false;
            if (context.IsDisabled())
                return false;

            bool rendered = false;
            if (this.IsSuppressed(context))
                return rendered;

            bool visible = this.IsAreaVisible(location, size);
            if (!this.IsDrawingEnabled(context))
            {
                if (!visible)
                    return rendered;
                rendered = true;
                return rendered;
            }
            if (!visible)
                return rendered;

            DocumentSettings settings = this.GetDocumentSettings();
            DrawState previousState = context.GetDrawState();
            context.SetDrawState(DrawState.Rendering);
            location = this.TransformPoint(location);
            settings.GetLayoutEngine().PlaceElementCore(location, element, size, context, clip);
            rendered = true;
            context.SetDrawState(previousState);
            return rendered;
        }

        /// <summary>
        /// Renders a span starting at the specified location.
        /// </summary>
        /// <param name="location">The start location of the span.</param>
        /// <param name="first">The first span value.</param>
        /// <param name="second">The second span value.</param>
        /// <param name="third">The third span value.</param>
        /// <param name="context">The drawing context.</param>
        /// <param name="clip">The clipping rectangle.</param>
        /// <returns>
        /// True if the span is visible; false otherwise.
        /// </returns>
        protected bool RenderPointSpan(System.Drawing.PointF location, float first, float second, float third, DrawContext context, System.Drawing.RectangleF clip)
        {
            bool rendered = false;
            if (context == null)
                return false;
            if (this.IsSuppressed(context))
                return rendered;

            bool visible = this.IsSpanVisible(location, first, third);
            if (!this.IsDrawingEnabled(context))
            {
                if (!visible)
                    return rendered;
                rendered = true;
                return rendered;
            }
            if (!visible)
                return rendered;

            DocumentSettings settings = this.GetDocumentSettings();
            DrawState previousState = context.GetDrawState();
            context.SetDrawState(DrawState.Rendering);
            location = this.TransformSpanOrigin(location, first, third);
            settings.GetLayoutEngine().DrawSpanCore(location, first, second, third, context, clip);
            rendered = true;
            context.SetDrawState(previousState);
            return rendered;
        }

        /// <summary>
        /// Renders a frame for the specified rectangle.
        /// </summary>
        /// <param name="bounds">The bounding rectangle.</param>
        /// <param name="context">The drawing context.</param>
        /// <param name="clip">The clipping rectangle.</param>
        /// <returns>
        /// True if the rectangle is visible; false otherwise.
        /// </returns>
        protected bool RenderRectFrame(System.Drawing.RectangleF bounds, DrawContext context, System.Drawing.RectangleF clip)
        {
            bool rendered = false;
            if (context == null)
                return false;
            if (this.IsSuppressed(context))
                return rendered;

            bool visible = this.IsRectangleVisible(bounds);
            if (!this.IsDrawingEnabled(context))
            {
                if (!visible)
                    return rendered;
                rendered = true;
                return rendered;
            }
            if (!visible)
                return rendered;

            DocumentSettings settings = this.GetDocumentSettings();
            DrawState previousState = context.GetDrawState();
            context.SetDrawState(DrawState.Rendering);
            bounds = this.TransformRectangle(bounds);
            settings.GetLayoutEngine().DrawRectangleCore(bounds, context, clip);
            rendered = true;
            context.SetDrawState(previousState);
            return rendered;
        }

        /// <summary>
        /// Renders a line segment defined by two points.
        /// </summary>
        /// <param name="start">The start point of the line.</param>
        /// <param name="end">The end point of the line.</param>
        /// <param name="context">The drawing context.</param>
        /// <param name="clip">The clipping rectangle.</param>
        /// <returns>
        /// True if the line is visible; false otherwise.
        /// </returns>
        protected bool RenderLineSegment(System.Drawing.PointF start, System.Drawing.PointF end, DrawContext context, System.Drawing.RectangleF clip)
        {
            if (context == null)
                return false;

            bool rendered = false;
            if (this.IsSuppressed(context))
                return rendered;

            bool visible = this.IsLineVisible(start, end);
            if (!this.IsDrawingEnabled(context))
            {
                if (!visible)
                    return rendered;
                rendered = true;
                return rendered;
            }
            if (!visible)
                return rendered;

            DocumentSettings settings = this.GetDocumentSettings();
            DrawState previousState = context.GetDrawState();
            context.SetDrawState(DrawState.Rendering);
            this.TransformLinePoints(ref start, ref end);
            settings.GetLayoutEngine().DrawLineCore(start, end, context, clip);
            rendered = true;
            context.SetDrawState(previousState);
            return rendered;
        }
    }
}
