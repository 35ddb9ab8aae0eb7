/*
 * Each public drawing overload checks text and font, builds the target rectangle and hands
 * everything to RenderText; RenderLines is a separate path that can draw glyph indices instead of
 * a string. RenderText works in a fixed order. It clears the context's reported output, lets the
 * document-context handler cancel the call, and resolves the font. It then sets up the canvas,
 * draws the border and insets the rectangle by border and padding. Finally it transforms the
 * rectangle, fills the background, lays out the text, and records the rendered bounds and page
 * index on the context. The string each method returns is whatever LayoutText or DrawText
 * returned, or empty when drawing was cancelled or handled early.
 */
#region Using directives

using System;
using System.Drawing;

using DradaVexPdf;

#endregion

namespace LanriVia
{
    /// <summary>
    /// draws text on a repeating canvas
    /// </summary>
    partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
    {
        /// <summary>
        /// draw text on the repeating canvas
        /// </summary>
        /// <param name="location">text location</param>
        /// <param name="size">text size</param>
        /// <param name="text">text string</param>
        /// <param name="textFont">text font</param>
        /// <param name="clipRectangle">clipping rectangle</param>
        public string DrawTextAt(
                  PointF location,
                  SizeF size,
            String text,
            TextFont textFont,
                  RectangleF clipRectangle)
        {
            if (text == null)
                throw new Exception("text cannot be null");

            if (textFont == null)
                throw new Exception("textFont cannot be null");

            // The caller's size is used as the box unchanged; nothing is measured here.
            RectangleF b = new RectangleF(location, size);
            // Passing a null context means RenderText skips the border and padding inset, the
            // background fill and the reporting of rendered bounds and page index.
            return this.RenderText(
                b,
                text,
                textFont,
                null,
                clipRectangle);
        }

        /// <summary>
        /// draw text on the repeating canvas
        /// </summary>
        /// <param name="location">text location</param>
        /// <param name="textWidth">text width</param>
        /// <param name="text">text string</param>
        /// <param name="textFont">text font</param>
        /// <param name="context">render context</param>
        public string DrawWrappedText(
                  PointF location,
                  float textWidth,
                  String text,
                  TextFont textFont,
                  RenderContext context)
        {
            if (text == null)
                throw new Exception("text cannot be null");

            if (textFont == null)
                throw new Exception("textFont cannot be null");

            // Only the height is measured: the box keeps the caller's width and is as tall as the
            // wrapped text at that width.
            SizeF a = this.MeasureWrappedText(text, textFont,
                 textWidth, context);
            RectangleF b = new RectangleF(location, new SizeF(textWidth, a.Height));
            // The clip is RectangleF.Empty, so whether RenderText sets up the canvas rectangle
            // depends only on the context and on Frame().
            return this.RenderText(
                b, text,
                textFont,
                context,
                RectangleF.Empty);
        }

        /// <summary>
        /// draw text on the repeating canvas
        /// </summary>
        /// <param name="location">text location</param>
        /// <param name="size">text size</param>
        /// <param name="text">text string</param>
        /// <param name="textFont">text font</param>
        /// <param name="clipRectangle">clipping rectangle</param>
        /// <param name="context">render context</param>
        public string DrawTextAtWithCanvas(
                  PointF location,
                  SizeF size,
                  string text,
            TextFont textFont,
                  RectangleF clipRectangle,
                  RenderContext context)
        {
            if (text == null)
                throw new Exception("text cannot be null");

            if (textFont == null)
                throw new Exception("textFont cannot be null");

            RectangleF b = new RectangleF(location, size);
            return this.RenderText(
                b,
                text,
                textFont,
                context,
                clipRectangle);
        }

        /// <summary>
        /// draw text on the repeating canvas
        /// </summary>
        /// <param name="bounds">canvas rectangle</param>
        /// <param name="text">text string</param>
        /// <param name="textFont">text font</param>
        public string DrawTextInRect(
                  RectangleF bounds,
                  String text,
                  TextFont textFont)
        {
            if (text == null)
                throw new Exception("text cannot be null");

            if (textFont == null)
                throw new Exception("textFont cannot be null");

            return this.RenderText(
                bounds,
                text,
                textFont,
                null,
                RectangleF.Empty);
        }

        /// <summary>
        /// draw text on the repeating canvas
        /// </summary>
        /// <param name="bounds">canvas rectangle</param>
        /// <param name="text">text string</param>
        /// <param name="textFont">text font</param>
        /// <param name="context">render context, created when missing</param>
        public string DrawTextInRectWithCanvas(
                  RectangleF bounds,
                  String text,
                  TextFont textFont,
                  RenderContext context)
        {
            if (text == null)
                throw new Exception("text cannot be null");

            if (textFont == null)
                throw new Exception("textFont cannot be null");

            // A missing context is replaced by CreatePageOptions(), so RenderText always receives
            // one and reports the rendered bounds on it.
            if (context == null)
                context = this.CreatePageOptions();

            return this.RenderText(
                bounds,
                text,
                textFont,
                context,
                RectangleF.Empty);
        }

        /// <summary>
        /// draw text on the repeating canvas
        /// </summary>
        /// <param name="bounds">canvas rectangle</param>
        /// <param name="text">text string</param>
        /// <param name="textFont">text font</param>
        /// <param name="clipRectangle">clipping rectangle</param>
        public string DrawTextInRectClipped(
                  RectangleF bounds,
                  String text,
                  TextFont textFont,
                  RectangleF clipRectangle)
        {
            if (text == null)
                throw new Exception("text cannot be null");

            if (textFont == null)
                throw new Exception("textFont cannot be null");

            return this.RenderText(
                bounds,
                text,
                textFont,
                null,
                clipRectangle);
        }

        /// <summary>
        /// draw text on the repeating canvas
        /// </summary>
        /// <param name="bounds">canvas rectangle</param>
        /// <param name="text">text string</param>
        /// <param name="textFont">text font</param>
        /// <param name="context">render context</param>
        /// <param name="clipRectangle">clipping rectangle</param>
        public string RenderText(
                  RectangleF bounds,
                  String text,
                  TextFont textFont,
                  RenderContext context,
                  RectangleF clipRectangle)
        {
            // These are cleared before any check, so a caller that reads the context after a
            // throw, a cancellation or an early return sees empty bounds and page index -1 rather
            // than a previous call's values.
            if (context != null)
            {
                context.SetRenderedBounds(RectangleF.Empty);
                context.SetRenderedPageIndex(-1);
            }

            // RenderText is public, so it repeats the checks the overloads already made.
            if (text == null)
                throw new Exception("text cannot be null");

            if (textFont == null)
                throw new Exception("textFont cannot be null");

            // When a document context exists, an OnRender handler receives all arguments and can
            // lock the parameter set; a locked set makes the method return an empty string without
            // drawing.
            if (this.documentContext != null)
            {
                ParameterSet parameters = new ParameterSet(
                    PdfUtilities.EnsureArguments(new object[] { bounds, text, textFont, context, clipRectangle }),
                    TextCommandTarget.DrawText);
                this.OnRender(parameters);
                if (parameters.GetIsLocked())
                    return string.Empty;
            }

            // The font is resolved before TryLayoutTextRect and LayoutText use it.
            PdfUtilities.Resolve(textFont, true);

            // When TryLayoutTextRect returns true the method stops here, so no border, background
            // or text is drawn by the steps below.
            if (this.TryLayoutTextRect(bounds, text, textFont, context, clipRectangle))
                return string.Empty;

            // Padding and border are read before bounds changes, because the inset steps below use
            // both.
            ElementStyle padding = this.ResolveMargin(context);
            ElementStyle border = this.ResolveLength(context);

            // The canvas rectangle is set up only when there is a context, a non-empty Frame() or
            // a clip.
            if (context != null || this.Frame() != RectangleF.Empty || clipRectangle != RectangleF.Empty)
                this.RenderCanvasRect(context, clipRectangle);

            // When EmitPoint returns true the box moves to the page point for (-2 × Left(), 0);
            // its size is kept.
            if (this.EmitPoint(bounds.X, bounds.Y, true, context))
                bounds.Location = this.ToPagePoint(-2f * this.Left(), 0f);

            this.ResolveSpacing(context);

            // The border is drawn around the full outer box, before any inset.
            if (!border.IsEmpty())
                this.DrawBorder(bounds, context);

            // Without a context, contentBounds stays the whole box and no inset happens.
            RectangleF contentBounds = bounds;

            if (context != null)
            {
                // Example: a border of 4 on every side and a box 100 wide. An inside border gives
                // X + 4 and width 92, while the other branch subtracts half, giving X + 2 and
                // width 96.
                if (context.IsBorderInside())
                {
                    bounds.X += border.GetLeft();
                    bounds.Y += border.GetTop();
                    bounds.Width -= border.GetLeft() + border.GetRight();
                    bounds.Height -= border.GetBottom() + border.GetTop();
                }
                else
                {
                    bounds.X += border.GetLeft() / 2f;
                    bounds.Y += border.GetTop() / 2f;
                    bounds.Width -= (border.GetRight() + border.GetLeft()) / 2f;
                    bounds.Height -= (border.GetBottom() + border.GetTop()) / 2f;
                }

                // Taken after the border inset but before padding, so the background filled later
                // covers the padding area too.
                contentBounds = bounds;
                // Example: padding of 5 on each side turns a width of 92 into 82 and moves X right
                // by 5.
                bounds.X += padding.GetLeft();
                bounds.Y += padding.GetTop();
                bounds.Width -= padding.GetLeft() + padding.GetRight();
                bounds.Height -= padding.GetBottom() + padding.GetTop();
            }

            this.RenderBand(clipRectangle, context);
            // The transform comes after the insets, so border and padding apply in untransformed
            // units; contentBounds is not transformed.
            bounds = this.TransformRectangle2(bounds);

            if (context != null && !context.GetBackgroundColor().IsEmpty())
            {
                // The line width is set to zero before the background fill of contentBounds.
                context.SetLineWidth(0f);
                this.RenderPageContent(contentBounds, context);
            }

            this.RenderElement(context, bounds);

            // This string from LayoutText is the method's return value.
            string text2 = this.LayoutText(bounds.X, bounds.Y, bounds.Width, bounds.Height, text, textFont, context);
            // The reported height is capped by GetVerticalOffset: a box 200 tall with an offset of
            // 120 reports 120.
            if (context != null)
                context.SetRenderedBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, Math.Min(bounds.Height, this.GetVerticalOffset(bounds.Y))));
            // The page index is set only when the canvas is an AnnotationParent; otherwise it
            // stays -1 from the reset at the start.
            AnnotationParent parent = this.Canvas() as AnnotationParent;
            if (parent != null && context != null)
                context.SetRenderedPageIndex(this.layoutContext.GetPages().IndexOf(parent));
            // Page state is applied only when HasVisibleArea holds, and FinishPage follows on
            // every path that reaches this point.
            if (this.HasVisibleArea(clipRectangle, context))
                this.ApplyPageState(context);
            this.FinishPage();
            return text2;
        }

        /// <summary>
        /// draw text lines or glyphs on the repeating canvas
        /// </summary>
        /// <param name="bounds">canvas rectangle</param>
        /// <param name="text">text string</param>
        /// <param name="glyphs">glyph indices</param>
        /// <param name="useGlyphs">draw the glyphs instead of the text</param>
        /// <param name="textFont">text font</param>
        /// <param name="context">render context</param>
        /// <param name="clipRectangle">clipping rectangle</param>
        /// <param name="drawFlag">flag passed on to the text drawing</param>
        public string RenderLines(
                  RectangleF bounds,
                  string text,
                  ushort[] glyphs,
                  bool useGlyphs,
                  TextFont textFont,
                  RenderContext context,
                  RectangleF clipRectangle,
                  bool drawFlag)
        {
            if (context != null)
            {
                context.SetRenderedBounds(RectangleF.Empty);
                context.SetRenderedPageIndex(-1);
            }

            // Text is required only when glyphs are not used, and glyphs only when they are.
            if (!useGlyphs && text == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            if (useGlyphs && glyphs == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            if (textFont == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            PdfUtilities.Resolve(textFont, true);

            // Unlike RenderText, the canvas rectangle is set up only when HasVisibleArea holds;
            // the finally block tests the same condition before applying page state.
            if (this.HasVisibleArea(clipRectangle, context))
                this.RenderCanvasRect(context, clipRectangle);

            string result = string.Empty;
            // The finally block makes ApplyPageState and FinishPage run even if drawing throws;
            // the exception still propagates and result is not returned.
            try
            {
                if (this.EmitPoint(bounds.X, bounds.Y, true, context))
                    bounds.Location = this.ToPagePoint(-2f * this.Left(), 0f);

                // This path has no border or padding, so the background area is the box before the
                // transform.
                RectangleF contentBounds = bounds;
                this.RenderBand(clipRectangle, context);
                bounds = this.TransformRectangle2(bounds);

                if (context != null && !context.GetBackgroundColor().IsEmpty())
                {
                    context.SetLineWidth(0f);
                    this.RenderPageContent(contentBounds, context);
                }

                this.RenderElement(context, bounds);
                // DrawText receives the glyphs, useGlyphs and drawFlag in place of LayoutText, and
                // its string becomes the result.
                result = this.DrawText(bounds.X, bounds.Y, bounds.Width, bounds.Height, text, glyphs, useGlyphs, textFont, context, drawFlag);

                if (context != null)
                    context.SetRenderedBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, Math.Min(bounds.Height, this.GetVerticalOffset(bounds.Y))));

                AnnotationParent parent = this.Canvas() as AnnotationParent;
                if (parent != null && context != null)
                    context.SetRenderedPageIndex(this.layoutContext.GetPages().IndexOf(parent));
            }
            finally
            {
                if (this.HasVisibleArea(clipRectangle, context))
                    this.ApplyPageState(context);
                this.FinishPage();
            }

            return result;
        }
    }
}
