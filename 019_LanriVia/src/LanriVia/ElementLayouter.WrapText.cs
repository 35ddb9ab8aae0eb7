/*
 * Lays text out in rows that fit a box, and writes point, rectangle and path operators for page
 * content. WrapText takes word-sized pieces from NextTextLine and grows a row until the next piece
 * would be too wide. It hands each finished row to LayoutRow as a TextBlock and stops when the
 * height runs out, returning the text it could not place. DrawWrappedText places a single line
 * that is already prepared. ToPagePoint, BuildPathData and WritePathPoints convert coordinates and
 * emit path data, and WritePathPoints turns GDI+ point types into start, line, Bézier and close
 * calls.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;

namespace LanriVia
{  
    internal partial class ElementLayouter : CanvasContent, 
        IRenderable
    { 
        #region private methods

        // lays out the text in rows which fit the given width and height and returns the text which did not fit
        private string WrapText(float x, float y, float maxWidth, float maxHeight, string text, 
            FontHandle font, RenderContext context)
        {
            CanvasProxy canvas;
            PointF origin; // position coordinates
            float lineGap;
            float lineHeight; // current line height
            float baselineOffset;
            float rowX; // new line origin
            int index; // index in layout string
            float spaceWidth; // space dimension
            StringBuilder row;
            float rowWidth; // save layout string width
            int rowCount; // lines counter
            bool firstLine; // true if the first line on page still has space
            bool hasSpace; // true if there is enough space for one more row, depending on row height and remaining height on page
            ElementData word;
            string wordText;
            float width; // layout string width
            string candidate;
            bool overflow; // if the line should be ended due to overflow in X dimension
            TextBlock block;

            // Null text or font is rejected. The font must also be a CanvasProxy, because its line
            // gap, ascent and descent are read through the cast below.
            if (text == null)
                throw new Exception("The text to lay out cannot be null");
            if (font == null)
                throw new Exception("The text font cannot be null");

            // The starting y is shifted by the measured text height before any row is placed.
            y += MeasureTextHeight(maxWidth, maxHeight, text, font, context);

            canvas = (object)font as CanvasProxy;
            lineGap = canvas.GetLineGap();
            // The usable width loses one line gap on each side. Rows start at x + lineGap, and
            // LayoutRow is given the width with both gaps added back.
            maxWidth -= 2f * lineGap;

            maxWidth = PdfHelper.RoundTo3(maxWidth);
            maxHeight = PdfHelper.RoundTo3(maxHeight);

            // For a CJK font in a read-only context, the start moves left by the width of the
            // first character.
            if (canvas.GetSyncedCanvas() is CjkFont && text.Length > 0 && context != null && context.GetIsReadOnly())
                x -= canvas.MeasureChar(text[0]);

            // A box with no width or no height places nothing and returns the whole text.
            if (maxWidth <= 0f)
                return text;
            if (maxHeight <= 0f)
                return text;

            // Row height comes from MeasureWidth, and every height check below compares a multiple
            // of it with maxHeight.
            lineHeight = MeasureWidth(font, context);

            // The baseline offset is the ascent when there is no context or the context is fixed,
            // and the descent otherwise.
            if (context == null || context.GetIsFixed())
                baselineOffset = canvas.GetAscent();
            else
                baselineOffset = canvas.GetDescent();

            origin = ToAbsolutePoint(x + lineGap, y + baselineOffset);
            rowX = origin.X;
            index = 0;

            spaceWidth = (float)font.MeasureChar(' ');
            spaceWidth = PdfHelper.RoundTo3(spaceWidth);

            row = new StringBuilder(100);
            rowWidth = 0f;
            rowCount = 0;
            y = origin.Y;
            firstLine = true;
            // hasSpace says whether one more row fits. Example: with lineHeight 12 and maxHeight
            // 30 it is true at 0 and 1 rows (12, 24) and false at 2 rows (36).
            hasSpace = PdfHelper.RoundTo3((rowCount + 1) * lineHeight) <= maxHeight;

            // firstLine lets a row be attempted even when one row is taller than maxHeight.
            // Afterwards it follows hasSpace, so the loop ends once no further row fits.
            while (index < text.Length && (hasSpace | firstLine))
            {
                // Label gives the piece's text and Opacity gives its width. Depth plus Order is
                // how far index moves once the piece is placed, and IsEnabled marks a piece that
                // ends the current row.
                word = NextTextLine(index, text, font, maxWidth, context);
                wordText = word.Label();
                width = PdfHelper.RoundTo3(rowWidth + word.Opacity());
                candidate = string.Concat(row.ToString(), wordText);
                overflow = false;

                // With no width limit (int.MaxValue) nothing is measured and overflow stays false.
                if (maxWidth != int.MaxValue) // a width constraint exists
                {
                    width = MeasureTextLine(candidate, width, font, context);
                    overflow = width > maxWidth;
                }

                // A row is closed either by a row-ending piece or by a piece that would overflow
                // it.
                if (word.IsEnabled() || overflow)
                {
                    // An overflowing piece starts a new row only when another row still fits.
                    // Otherwise the loop stops and the text from index on is returned.
                    if (overflow && !(hasSpace && firstLine))
                        break;

                    block = new TextBlock(row.ToString(), rowWidth);
                    if (word.IsEnabled())
                    {
                        // A row closed by a row-ending piece is locked, and index moves past that
                        // piece by its Order.
                        block.SetLocked(true);
                        index += word.Order();
                    }

                    // LayoutRow receives the full width, with the two line gaps added back.
                    LayoutRow(rowX, y, maxWidth + 2f * lineGap, block, font, context);
                    rowCount++;
                    hasSpace = PdfHelper.RoundTo3((rowCount + 1) * lineHeight) <= maxHeight;
                    y = ToPageY(y, lineHeight);
                    // new line
                    row.Length = 0;
                    rowWidth = 0f;
                    // Once a row leaves no room for the next, firstLine drops too, which ends the
                    // loop at its next test.
                    firstLine &= hasSpace;

                    // This is checked again after layout: if the row just placed used the last
                    // room, the overflowing piece cannot start a new row.
                    if (overflow && !(hasSpace && firstLine))
                        break;
                }

                // The row-ending piece has been used up, so the loop fetches the next piece for
                // the new row.
                if (word.IsEnabled())
                    continue;

                if (overflow)
                {
                    // the word starts a new line, so its leading spaces are dropped
                    int length = wordText.Length;
                    // Example: "  foo" measured at 30 with a space width of 2.5 becomes "foo" at
                    // 25.
                    wordText = wordText.TrimStart(" ".ToCharArray());
                    int trimmed = length - wordText.Length;
                    word.SetOpacity(word.Opacity() - trimmed * spaceWidth);
                }

                // The piece is measured again against the now empty row, because trimming changed
                // both its text and its width.
                if (maxWidth != int.MaxValue)
                {
                    width = PdfHelper.RoundTo3(rowWidth + word.Opacity());
                    candidate = string.Concat(row.ToString(), wordText);
                    width = MeasureTextLine(candidate, width, font, context);
                    overflow = width > maxWidth;
                }

                // Only a piece that fits is appended and advances index. A piece that is still too
                // wide leaves index unchanged for the next pass.
                if (!overflow)
                {
                    rowWidth += word.Opacity();
                    row.Append(wordText);
                    rowWidth = PdfHelper.RoundTo3(rowWidth);
                    index += word.Depth() + word.Order();
                }

                // When the text is used up, the remaining row is emitted and locked, even if it is
                // empty.
                if (index >= text.Length)
                {
                    // the last row
                    block = new TextBlock(row.ToString(), rowWidth);
                    block.SetLocked(true);
                    LayoutRow(rowX, y, maxWidth + 2f * lineGap, block, font, context);
                    rowCount++;
                    row.Length = 0;
                    rowWidth = 0f;
                    break;
                }
            }

            // The text from the first piece not laid out onward is returned for the caller to
            // place elsewhere.
            if (index >= text.Length)
                return string.Empty;

            return text.Substring(index, text.Length - index);
        }

        

        // Draw a line with the standard text parameters
        private string DrawWrappedText(float x, float y, float maxWidth, float maxHeight, string text, ushort[] glyphs, bool useGlyphs,
            FontHandle font, RenderContext context, bool firstLine)
        {
            CanvasProxy canvas;
            PointF position;
            float offset;

            // Either text or glyphs must be present, depending on useGlyphs. The font must be a
            // CanvasProxy for the ascent read below.
            if (!useGlyphs && text == null)
                throw new Exception("The text to draw cannot be null");
            if (useGlyphs && glyphs == null)
                throw new Exception("The glyphs to draw cannot be null");
            if (font == null)
                throw new Exception("The text font cannot be null");

            canvas = (object)font as CanvasProxy;

            if (firstLine) // if first line on page then no ascent offset is applied
                offset = 0;
            else
            {
                offset = canvas.GetAscent();
            }

            // The offset is applied before the point is made absolute.
            position = ToAbsolutePoint(x, y + offset);

            DrawText(position.X, position.Y, text, glyphs, useGlyphs, font, context, false);


            // The whole line is drawn, so nothing is left over and the result is always empty.
            return string.Empty;
        }

        #endregion

        #region protected methods

        protected internal PointF ToPagePoint(float x, float y)
        { 
            // Both coordinates pass through ToPageUnit before ToAbsolutePoint, so callers pass
            // unconverted values.
            x = ToPageUnit(x);
            y = ToPageUnit(y);
            return ToAbsolutePoint(x, y);

        }

        protected internal void MoveToNextLine(ref RectangleF rectangle)
        {
            // The rectangle is advanced only in rendering mode 0; in any other mode it is left
            // unchanged.
            if (RenderingMode != 0)
                return;

            // The rectangle's height is added to Y, so the next line starts where this one ends.
            rectangle.Y = rectangle.Y + rectangle.Height;
           
        }

        // it returns a sstring which contains all data for a rectangle operator ready to be added
        // in the content stream of a page
        protected internal LayoutResult BuildPathData(float x, float y, float width, float height)
        {
            StringBuilder builder; // output string builder
            builder = new StringBuilder();
            // The four numbers, as formatted by FormatNumber, are followed by re, S and Q. Each
            // token is followed by two spaces, including the last.
            builder.Append(PdfHelper.FormatNumber(x));
            builder.Append("  ");
            builder.Append(PdfHelper.FormatNumber(y));
            builder.Append("  ");
            builder.Append(PdfHelper.FormatNumber(width));
            builder.Append("  ");
            builder.Append(PdfHelper.FormatNumber(height));
            builder.Append("  ");
            // re adds the rectangle to the path, S strokes it and Q restores the graphics state,
            // so a matching q has to come earlier in the stream.
            builder.Append("re");
            builder.Append("  ");
            builder.Append("S");
            builder.Append("  ");
            builder.Append("Q");
            builder.Append("  ");
            
            // Only the text part of the result is filled; the other two parts are null.
            return new LayoutResult(builder.ToString(), null, null);

        }

        // emits the path operators for the given points and point types
        private void WritePathPoints(PointF[] points, PathPointType[] types)
        {
            PointF point;
            PathPointType pointType;
            ArrayList bezierPoints;
            int index; // index in points array
            int count; // array length

            // Both arrays are required, and types must have at least as many entries as points
            // because it is read at every point index.
            if (points == null)
                throw new Exception("The path points cannot be null");
            if (types == null)
                throw new Exception("The path point types cannot be null");

            pointType = PathPointType.Start;
            bezierPoints = new ArrayList();

            index = 0;
            count = points.Length;
            
            while (index < count)
            {
                point = points[index];

                // Each point goes through ToPagePoint2 and then ToPagePoint before it is used.
                point = ToPagePoint2(point);
                point = ToPagePoint(point);

                pointType = types[index];

                // Start is tested for equality, so a start point that also carries the close flag
                // goes to the close branch, which closes the path without drawing the point.
                if (pointType == PathPointType.Start)
                {
                    // add the start point
                    EmitPoint(point);
                }
                else if ((pointType & PathPointType.CloseSubpath) != 0)
                {
                    // The close flag is masked off to see whether the closing point is a line or a
                    // Bézier point. The collected Bézier points are then discarded and the subpath
                    // is closed.
                    if ((pointType & ~PathPointType.CloseSubpath) == PathPointType.Line)
                        WritePathPoint(point);
                    else if ((pointType & ~PathPointType.CloseSubpath) == PathPointType.Bezier)
                        CollectPathPoint(point, bezierPoints);

                    // close the path
                    bezierPoints.Clear();
                    this.ClosePath();
                }
                else if (pointType == PathPointType.Line)
                {
                    WritePathPoint(point);
                }
                else if (pointType == PathPointType.Bezier)
                {
                    // Bézier points are gathered in bezierPoints by CollectPathPoint instead of
                    // being written one at a time.
                    CollectPathPoint(point, bezierPoints);
                }

                // A type with any other flag set, such as a path marker, matches no branch, and
                // its point is skipped.
                index++;
            }
        }

        #endregion
    }
}
