/*
 * Lays out, wraps and draws text inside a box, and emits clipping rectangles and path segments for
 * the renderer. LayoutText wraps words greedily into lines, passes each line to DrawLine and
 * returns the part of the text that did not fit, so a caller can carry it into another box.
 * DrawText places text or glyphs at one baseline without wrapping. The remaining helpers map
 * coordinates to page space, build a rectangle clip operation, and turn GDI+ path point and type
 * arrays into move, line and curve output.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
    {
        private string LayoutText(float x, float y, float width, float height, string text, TextFont font, RenderContext renderContext)
        {
            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            if (font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            // The box top is shifted by MeasureTextHeight before wrapping, and the margin is then
            // taken from both sides: width 100 with margin 2 leaves 96 for text, while DrawLine is
            // handed the full 100 again.
            y += this.MeasureTextHeight(width, height, text, font, renderContext);
            FontMetrics2 metrics = font as FontMetrics2;
            float margin = metrics.aob();
            width -= 2f * margin;
            width = PdfUtilities.RoundTo3(width);
            height = PdfUtilities.RoundTo3(height);
            // When ᜆ() is a CjkFont and the context's rb() is true, the start moves left by the
            // width of the first character.
            if (metrics.ᜆ() is CjkFont && text.Length > 0 && renderContext != null && renderContext.rb())
            {
                x -= metrics.GetCharWidth(text[0]);
            }
            // If no usable width or height remains, nothing is drawn and the whole text comes back
            // as the remainder.
            if (width <= 0f || height <= 0f)
            {
                return text;
            }
            float lineHeight = this.ComputeDimension(font, renderContext);
            // A null context takes the ᜈ() baseline offset; otherwise rd() chooses between ᜈ() and
            // aoa().
            bool flag = renderContext == null || renderContext.rd();
            float ag = flag ? metrics.ᜈ() : metrics.aoa();
            PointF pointF = this.ToPagePoint(x + margin, y + ag);
            float startX = pointF.X;
            int length = 0;
            float spaceWidth = (float)font.GetCharWidth(' ');
            spaceWidth = PdfUtilities.RoundTo3(spaceWidth);
            StringBuilder stringBuilder = new StringBuilder(100);
            float lineWidth = 0f;
            int lineCount = 0;
            y = pointF.Y;
            bool fits = true;
            // This checks whether one more line still fits: with lineHeight 12 and height 30,
            // lines one and two fit (12 and 24) and a third (36) does not. The loop still makes a
            // first attempt when height is below one line, because fits starts true.
            bool nextLineFits = PdfUtilities.RoundTo3((lineCount + 1) * lineHeight) <= height;
            while (length < text.Length && (nextLineFits || fits))
            {
                ElementParams word = this.ReadWord(length, text, font, width, renderContext);
                string wordText = word.GetText();
                float textWidth = PdfUtilities.RoundTo3(lineWidth + word.GetScale());
                string candidate = string.Concat(stringBuilder.ToString(), wordText);
                bool overflow = false;
                // A width of int.MaxValue means no width limit, so measuring is skipped and
                // overflow stays false.
                if (width != int.MaxValue)
                {
                    textWidth = this.MeasureTextWidth(candidate, textWidth, font, renderContext);
                    overflow = textWidth > width;
                }
                // A line is ended either by a word whose IsEnabled() is true or by the candidate
                // running past the width. The flushed line holds only the words gathered before
                // the current word.
                if (word.IsEnabled() || overflow)
                {
                    // If the overflowing word cannot move to a new line, layout stops here without
                    // drawing the pending line.
                    if (overflow && !(nextLineFits && fits))
                    {
                        break;
                    }
                    WordText lineText = new WordText(stringBuilder.ToString(), lineWidth);
                    // For an IsEnabled() word the line is marked visible and GetLevel() characters
                    // are consumed here, so the continue below skips the normal advance.
                    if (word.IsEnabled())
                    {
                        lineText.SetVisible(true);
                        length += word.GetLevel();
                    }
                    this.DrawLine(startX, y, width + 2f * margin, lineText, font, renderContext);
                    lineCount++;
                    nextLineFits = PdfUtilities.RoundTo3((lineCount + 1) * lineHeight) <= height;
                    y = this.AddOrSubtract(y, lineHeight);
                    stringBuilder.Length = 0;
                    lineWidth = 0f;
                    // Once a line fails to fit, fits stays false, so the loop ends after this
                    // line.
                    fits &= nextLineFits;
                    // Stopping here leaves the overflowing word unconsumed, so it starts the
                    // returned remainder.
                    if (overflow && !(nextLineFits && fits))
                    {
                        break;
                    }
                }
                if (word.IsEnabled())
                {
                    continue;
                }
                // A word carried onto a fresh line has leading characters from the decoded set
                // removed. Each removed character is taken off its width at one space width: width
                // 30 with one character removed and spaceWidth 3 becomes 27.
                if (overflow)
                {
                    int wordLength = wordText.Length;
                    wordText = wordText.TrimStart(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19).ToCharArray());
                    int trimmed = wordLength - wordText.Length;
                    word.SetScale(word.GetScale() - trimmed * spaceWidth);
                }
                // The word is measured again against the now empty line; if it still overflows it
                // is neither appended nor consumed.
                if (width != int.MaxValue)
                {
                    textWidth = PdfUtilities.RoundTo3(lineWidth + word.GetScale());
                    candidate = string.Concat(stringBuilder.ToString(), wordText);
                    textWidth = this.MeasureTextWidth(candidate, textWidth, font, renderContext);
                    overflow = textWidth > width;
                }
                if (!overflow)
                {
                    lineWidth += word.GetScale();
                    stringBuilder.Append(wordText);
                    lineWidth = PdfUtilities.RoundTo3(lineWidth);
                    // A word that fits consumes GetOffset() plus GetLevel() characters of the
                    // source text.
                    length += word.GetOffset() + word.GetLevel();
                }
                // When the last character has been consumed, the pending line is drawn as visible
                // and wrapping ends.
                if (length >= text.Length)
                {
                    WordText lastLine = new WordText(stringBuilder.ToString(), lineWidth);
                    lastLine.SetVisible(true);
                    this.DrawLine(startX, y, width + 2f * margin, lastLine, font, renderContext);
                    lineCount++;
                    stringBuilder.Length = 0;
                    lineWidth = 0f;
                    break;
                }
            }
            if (length >= text.Length)
            {
                return string.Empty;
            }
            return text.Substring(length, text.Length - length);
        }

        /// <summary>
        /// Text must be present when useGlyphs is false, and glyphs when it is true. The y
        /// coordinate is moved by ᜈ() unless noOffset is set, mapped to the page, and handed to
        /// RenderTextLines. The result is always empty, because nothing is wrapped.
        /// </summary>
        private string DrawText(float x, float y, float width, float height, string text, ushort[] glyphs, bool useGlyphs, TextFont font, RenderContext renderContext, bool noOffset)
        {
            if (!useGlyphs && text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            if (useGlyphs && glyphs == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            if (font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            FontMetrics2 metrics = font as FontMetrics2;
            float dx = noOffset ? 0f : metrics.ᜈ();
            PointF dy = this.ToPagePoint(x, y + dx);
            this.RenderTextLines(dy.X, dy.Y, text, glyphs, useGlyphs, font, renderContext, false);
            return string.Empty;
        }

        /// <summary>
        /// Each coordinate goes through TransformUnit on its own before ToPagePoint.
        /// </summary>
        protected internal PointF TransformPoint(float x, float y)
        {
            x = this.TransformUnit(x);
            y = this.TransformUnit(y);
            return this.ToPagePoint(x, y);
        }

        /// <summary>
        /// The rectangle is moved by its own height only when Alignment() casts to 0; otherwise it
        /// is unchanged.
        /// </summary>
        protected internal void AdvanceRectangle(ref RectangleF rectangle)
        {
            if ((int)this.Alignment() == 0)
            {
                rectangle.Y = rectangle.Y + rectangle.Height;
            }
        }

        /// <summary>
        /// Builds the PDF operators "x y w h re W n": re adds the rectangle to the path, W makes it
        /// the clipping path, and n ends the path without painting it. A decoded suffix is then
        /// appended.
        /// </summary>
        protected internal PdfOperation ToPdfOperation(float x, float y, float width, float height)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(PdfUtilities.FormatFloat(x));
            stringBuilder.Append(" ");
            stringBuilder.Append(PdfUtilities.FormatFloat(y));
            stringBuilder.Append(" ");
            stringBuilder.Append(PdfUtilities.FormatFloat(width));
            stringBuilder.Append(" ");
            stringBuilder.Append(PdfUtilities.FormatFloat(height));
            stringBuilder.Append(" ");
            stringBuilder.Append("re");
            stringBuilder.Append(" ");
            stringBuilder.Append("W");
            stringBuilder.Append(" ");
            stringBuilder.Append("n");
            stringBuilder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            return new PdfOperation(stringBuilder.ToString(), (IPdfObject)null, (string)null);
        }

        /// <summary>
        /// The points and types arrays are read in parallel by index, so types must be at least as
        /// long as points. Each point is mapped by TransformPoint2 and then TransformPoint before
        /// it is written.
        /// </summary>
        private void AppendPathPoints(PointF[] points, PathPointType[] types)
        {
            PointF point;
            PathPointType pathPointType;
            if (points == null)
            {
                throw new Exception("path points can't be null");
            }
            if (types == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }
            pathPointType = PathPointType.Start;
            // Curve points share this buffer across the whole subpath, and it is cleared only when
            // a point closes the subpath.
            ArrayList arrayLists = new ArrayList();
            for (int i = 0; i < points.Length; i++)
            {
                point = points[i];
                point = this.TransformPoint2(point);
                point = this.TransformPoint(point);
                pathPointType = types[i];
                // Start has the value zero, so it is tested by equality; a flag test on zero would
                // never match.
                if (pathPointType == PathPointType.Start)
                {
                    this.WritePoint(point);
                }
                else if ((pathPointType & PathPointType.CloseSubpath) != 0)
                {
                    // The CloseSubpath flag is masked off to recover the segment type. The segment
                    // is written, the buffer is cleared and WriteSpacing ends the subpath. A point
                    // carrying other flags without CloseSubpath matches no branch and is skipped.
                    if ((pathPointType & ~PathPointType.CloseSubpath) == PathPointType.Line)
                    {
                        this.WritePoint2(point);
                    }
                    else if ((pathPointType & ~PathPointType.CloseSubpath) == PathPointType.Bezier)
                    {
                        this.FlushCurveBuffer(point, arrayLists);
                    }
                    arrayLists.Clear();
                    this.WriteSpacing();
                }
                else if (pathPointType == PathPointType.Line)
                {
                    this.WritePoint2(point);
                }
                else if (pathPointType == PathPointType.Bezier)
                {
                    this.FlushCurveBuffer(point, arrayLists);
                }
            }
        }
    }
}
