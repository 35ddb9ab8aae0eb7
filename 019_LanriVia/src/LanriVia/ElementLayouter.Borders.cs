/*
 * Writes drawing operators into the page's primary output buffer through AppendToPrimary and into
 * caller-supplied StringBuilders through AppendTo. RenderRepeatingBlock draws one horizontal line
 * across a measured text run, and CollectPathPoint turns every three collected points into one
 * curve segment. The element wrappers skip null or hidden contexts and keep a fixed order:
 * WriteWarning, then WriteElementState, then an optional LayoutRepeatingRegion, then
 * CloseElementState. DrawBorderEdges decides whether a fill, a stroke or both are rendered, and a
 * clipped context never gets the stroke.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.Collections;

namespace LanriVia
{
    partial class ElementLayouter : CanvasContent, IRenderable
    {
        /// <summary>
        /// Text is required unless useGlyphs is set, glyphs are required when it is set, and a font
        /// is always required. An unstroked font returns before anything is measured or drawn. The
        /// line's y is moved down by MeasureWidth plus the font's descent and then up by half the
        /// measured height, and the line spans from x to x plus the measured width. For example, y
        /// 100, MeasureWidth 12, descent 3 and height 10 give 100 - 15 + 5 = 90.
        /// </summary>
        private void RenderRepeatingBlock(float x, float y, string text, ushort[] glyphs, bool useGlyphs, FontHandle font, RenderContext context)
        {
            if (!useGlyphs && text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            if (useGlyphs && glyphs == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            if (font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            if (!font.IsStroked())
            {
                return;
            }
            SizeF sizeF = MeasureTextLine(text, glyphs, useGlyphs, font, context);
            // The font must also be a CanvasProxy, because the descent is read from this cast
            // without a null check.
            CanvasProxy proxy = font as CanvasProxy;
            y -= MeasureWidth(font, context) + proxy.GetDescent();
            y += sizeF.Height / 2f;
            DrawLineCoordsWithWriter(x, y, x + sizeF.Width, y, context);
        }

        private void AppendCurveSegment(PointF first, PointF second, PointF third)
        {
            WriteCurveOperands(first.X, first.Y, second.X, second.Y, third.X, third.Y);
        }

        /// <summary>
        /// Points build up in the caller's list until three are present. Those three go out as one
        /// curve segment and the list is cleared, so one or two leftover points wait for later
        /// calls.
        /// </summary>
        private void CollectPathPoint(PointF point, ArrayList points)
        {
            if (points == null)
            {
                throw new Exception("Invalid bezier pen");
            }
            points.Add(point);
            if (points.Count >= 3)
            {
                PointF pt = (PointF)points[0];
                PointF pt2 = (PointF)points[1];
                PointF pt3 = (PointF)points[2];
                AppendCurveSegment(pt, pt2, pt3);
                points.Clear();
            }
        }

        /// <summary>
        /// Writes the three control points as six numbers, each formatted by PdfHelper.FormatNumber
        /// and separated by spaces, in the order x1 y1 x2 y2 x3 y3.
        /// </summary>
        private void WriteCurveOperands(float x1, float y1, float x2, float y2, float x3, float y3)
        {
            AppendToPrimary(PdfHelper.FormatNumber(x1));
            AppendToPrimary(" ");
            AppendToPrimary(PdfHelper.FormatNumber(y1));
            AppendToPrimary(" ");
            AppendToPrimary(PdfHelper.FormatNumber(x2));
            AppendToPrimary(" ");
            AppendToPrimary(PdfHelper.FormatNumber(y2));
            AppendToPrimary(" ");
            AppendToPrimary(PdfHelper.FormatNumber(x3));
            AppendToPrimary(" ");
            AppendToPrimary(PdfHelper.FormatNumber(y3));
            AppendToPrimary(" ");
            AppendToPrimary(" ");
            AppendToPrimary(" ");
        }

        private void FormatValue(TransformMatrix matrix)
        {
            AppendValue(matrix, OutputBuffer);
        }

        /// <summary>
        /// Takes any builder, so the same matrix text can go to OutputBuffer (as FormatValue does)
        /// or to another buffer. A null builder throws inside AppendTo.
        /// </summary>
        internal void AppendValue(TransformMatrix matrix, StringBuilder builder)
        {
            AppendTo(matrix.ToString(), builder);
            AppendTo(" ", builder);
            AppendTo(" ", builder);
            AppendTo(" ", builder);
        }

        private void FormatPoint(float x, float y)
        {
            AppendPoint(x, y, OutputBuffer);
        }

        private void AppendPoint(float x, float y, StringBuilder builder)
        {
            AppendTo(x.ToString(" ", CultureInfo.InvariantCulture), builder);
            AppendTo(" ", builder);
            AppendTo(y.ToString(" ", CultureInfo.InvariantCulture), builder);
            AppendTo(" ", builder);
            AppendTo(" ", builder);
            AppendTo(" ", builder);
        }

        /// <summary>
        /// Same text as FormatValue, but written through AppendToPrimary. That method throws on
        /// null text and always targets OutputBuffer.
        /// </summary>
        private void WriteValue(TransformMatrix matrix)
        {
            AppendToPrimary(matrix.ToString());
            AppendToPrimary(" ");
            AppendToPrimary(" ");
            AppendToPrimary(" ");
        }

        private void ProcessElement(RenderContext context)
        {
            RenderContext ctx = context as RenderContext;
            if (ctx == null || ctx.GetIsHidden())
            {
                return;
            }
            WriteError();
        }

        private void RenderElement(RenderContext context)
        {
            RenderContext ctx = context as RenderContext;
            if (ctx == null || ctx.GetIsHidden())
            {
                return;
            }
            // The order matters here: the element state is written after WriteWarning and before
            // CloseElementState, which writes the context transform and commits the page.
            WriteWarning();
            WriteElementState(ctx);
            CloseElementState(ctx);
        }

        private void RenderRectangleElement(RenderContext context, RectangleF bounds)
        {
            RenderContext ctx = context as RenderContext;
            if (ctx == null || ctx.GetIsHidden())
            {
                return;
            }
            WriteWarning();
            WriteElementState(ctx);
            // The repeating region is laid out between the state write and the close, so it is
            // emitted under the same state.
            LayoutRepeatingRegion(bounds, ctx);
            CloseElementState(ctx);
        }

        /// <summary>
        /// Options must be a ScalingOptions. On first use its state is saved. If it was saved and
        /// has changed since, the current values are copied into a new object, the old object is
        /// restored to its saved state, and the copy takes its place in the context with its own
        /// saved state.
        /// </summary>
        private void WriteElementState(RenderContext context)
        {
            if (context == null || context.GetContentPadding() == null)
            {
                return;
            }
            ScalingOptions options = context.GetContentPadding() as ScalingOptions;
            if (!options.StateSaved)
            {
                options.SaveState();
            }
            else if (options.HasChanged())
            {
                options = new ScalingOptions();
                ScalingOptions current = context.GetContentPadding() as ScalingOptions;
                current.CopyTo(options);
                current.RestoreState();
                context.SetContentPadding(options);
                options.SaveState();
            }
            layoutState.GetChildLayout().TryAddVisited(pageState, options);
            // The caption is written with PdfHelper.AddLiteralPrefix, followed by the trailing
            // separators.
            AppendToPrimary(PdfHelper.AddLiteralPrefix(options.Caption));
            AppendToPrimary(" ");
            AppendToPrimary(" ");
            AppendToPrimary(" ");
        }

        /// <summary>
        /// Writes X, Y, Width and Height in that order, each followed by a space.
        /// WriteRectangleBounds appends two more separators after them.
        /// </summary>
        private void WriteRectangle(RectangleF rectangle)
        {
            AppendToPrimary(PdfHelper.FormatNumber(rectangle.X));
            AppendToPrimary(" ");
            AppendToPrimary(PdfHelper.FormatNumber(rectangle.Y));
            AppendToPrimary(" ");
            AppendToPrimary(PdfHelper.FormatNumber(rectangle.Width));
            AppendToPrimary(" ");
            AppendToPrimary(PdfHelper.FormatNumber(rectangle.Height));
            AppendToPrimary(" ");
        }

        private void WriteRectangleBounds(RectangleF rectangle)
        {
            WriteRectangle(rectangle);
            AppendToPrimary(" ");
            AppendToPrimary(" ");
        }

        /// <summary>
        /// ApplyBorderStyle and PaintBorder both forward unchanged to DrawBorderEdges.
        /// </summary>
        private void ApplyBorderStyle(PdfColor2 fillColor, PdfColor2 strokeColor, RenderContext context)
        {
            DrawBorderEdges(fillColor, strokeColor, context);
        }

        private void PaintBorder(PdfColor2 fillColor, PdfColor2 strokeColor, RenderContext context)
        {
            DrawBorderEdges(fillColor, strokeColor, context);
        }

        /// <summary>Writes the transform of the context and ends the element.</summary>
        private void CloseElementState(RenderContext context)
        {
            ApplyContextTransform(context);
            CommitRepeatingPage();
        }

        /// <summary>
        /// Decision table: fill and stroke without clip render the fill, then the stroke. Fill with
        /// or without stroke under a clip renders the fill only. Stroke alone without clip renders
        /// the stroke. Stroke alone under a clip, or neither color, renders nothing.
        /// </summary>
        private void DrawBorderEdges(PdfColor2 fillColor, PdfColor2 strokeColor, RenderContext context)
        {
            bool hasFill = !fillColor.IsEmpty;
            bool hasStroke = !strokeColor.IsEmpty;
            bool hasClip = context != null && context.GetIsClipped();
            if (hasFill && hasStroke && !hasClip)
            {
                RenderElement(context, fillColor);
                RenderBorder(context, strokeColor);
            }
            else if (hasFill)
            {
                RenderElement(context, fillColor);
            }
            else if (hasStroke && !hasClip)
            {
                RenderBorder(context, strokeColor);
            }
        }
    }
}
