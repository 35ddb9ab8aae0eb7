/*
 * Converts coordinates between layout space and page space and emits low-level drawing data. Most
 * conversions branch on RenderingMode. At its default value y is flipped against ContentHeight and
 * OriginY; in any other mode y is only shifted by BottomMargin. EmitCoordinates writes formatted
 * numbers to the primary buffer, and DrawCurveSegment uses it for a curve's start point before
 * writing the operands and committing the page. ComputeArcSegments splits an elliptical arc into
 * Bézier pieces of at most 90 degrees. MeasureTextLine widens a measured width by per-character,
 * per-space and percentage amounts taken from the context.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class ElementLayouter : CanvasContent, IRenderable
    {
        private TransformMatrix GetTransformedState(TransformMatrix state)
        {
            if (state == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }
            // Outside the default mode the state is returned unchanged; only the default mode
            // needs the flip into page space.
            if (RenderingMode != default)
            {
                return state;
            }
            TransformMatrix result = new TransformMatrix();
            float y = ContentHeight;
            // Flips y about ContentHeight, so y 0 maps to ContentHeight; the translation by
            // -OriginX and OriginY is then folded into the same matrix.
            Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, y);
            Matrix matrix2 = state.CurrentMatrix().Clone();
            matrix.Translate(-OriginX, OriginY);
            // Prepending the flip and appending its inverse applies the flip, then the state, then
            // the flip back, so the same transform is expressed in page coordinates.
            matrix2.Multiply(matrix, MatrixOrder.Prepend);
            matrix.Invert();
            matrix2.Multiply(matrix, MatrixOrder.Append);
            result.SetCurrentMatrix(matrix2);
            return result;
        }

        private void EmitPoint(PointF point)
        {
            EmitCoordinates(point.X, point.Y);
        }

        private void EmitCoordinates(float x, float y)
        {
            AppendToPrimary(PdfHelper.FormatNumber(x));
            AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            AppendToPrimary(PdfHelper.FormatNumber(y));
            AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
        }

        private float ToPageY(float value, float offset)
        {
            // Example in default mode: value 100 with offset 20 gives 80, because y decreases
            // upward after the flip; in the other mode it gives 120.
            if (RenderingMode != default)
            {
                return value + offset;
            }
            return value - offset;
        }

        private float ToPageX(float value, float offset)
        {
            // In the non-default mode x gets no offset.
            if (RenderingMode != default)
            {
                return value;
            }
            return value + offset;
        }

        protected internal PointF ToAbsolutePoint(float x, float y)
        {
            if (RenderingMode != default)
            {
                return new PointF(x + OriginX, y + BottomMargin);
            }
            // Example: ContentHeight 800, OriginX 10, OriginY 30; point (5, 100) maps to (15, 670)
            // in default mode, or to (15, 100 + BottomMargin) otherwise.
            return new PointF(x + OriginX, ContentHeight - y - OriginY);
        }

        protected internal Point ToRoundedPoint(int x, int y)
        {
            // Point.Ceiling rounds both converted coordinates up to whole numbers.
            return Point.Ceiling(ToAbsolutePoint(x, y));
        }

        private PointF ToPagePoint(PointF point)
        {
            return ToAbsolutePoint(point.X, point.Y);
        }

        private Point ToRoundedPagePoint(Point point)
        {
            return ToRoundedPoint(point.X, point.Y);
        }

        private RectangleF ToAbsoluteRectangle(RectangleF rectangle)
        {
            if (RenderingMode != default)
            {
                return new RectangleF(rectangle.X + OriginX, rectangle.Y + BottomMargin, rectangle.Width, rectangle.Height);
            }
            // In default mode the height is subtracted as well, so the rectangle's top edge in
            // layout space becomes its bottom-left corner on the flipped page.
            return new RectangleF(rectangle.X + OriginX, ContentHeight - rectangle.Y - OriginY - rectangle.Height, rectangle.Width, rectangle.Height);
        }

        private PointF ToOffsetPoint(float x, float y)
        {
            if (RenderingMode != default)
            {
                return new PointF(x - OriginX, y - BottomMargin);
            }
            // Undoes ToAbsolutePoint: subtracts the same offsets and, in default mode, flips y
            // back against ContentHeight.
            return new PointF(x - OriginX, ContentHeight - y - OriginY);
        }

        private void DrawElement(RenderContext context)
        {
            // Without a context, empty colors take the place of the context's glow and shadow.
            if (context != null)
            {
                ApplyBorderStyle(context.GetGlow(), context.GetShadow(), context);
                return;
            }
            ApplyBorderStyle(PdfColor2.Empty, PdfColor2.Empty, context);
        }

        private void DrawOutline(RenderContext context)
        {
            if (context != null)
            {
                PaintBorder(context.GetGlow(), context.GetShadow(), context);
                return;
            }
            PaintBorder(PdfColor2.Empty, PdfColor2.Empty, context);
        }

        private void DrawBezier(PointF start, PointF control1, PointF control2, PointF end, RenderContext context)
        {
            DrawCurveSegment(start.X, start.Y, control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y, context);
        }

        private void DrawCurveSegment(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3, RenderContext context)
        {
            // The start point goes to the primary buffer and the context's limit to the secondary
            // buffer, formatted with the invariant culture so the decimal separator is a dot; the
            // three remaining points follow as curve operands.
            EmitCoordinates(x0, y0);
            if (context != null)
            {
                AppendToSecondary(context.GetLimit().ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            WriteCurveOperands(x1, y1, x2, y2, x3, y3);
            CommitRepeatingPage();
        }

        private ArrayList ComputeArcSegments(float x1, float y1, float x2, float y2, float startAngle, float extent)
        {
            float sweep = extent;
            ArrayList segments = new ArrayList();
            // Corners are ordered so x1 ≤ x2 and y1 ≥ y2; because y is ordered the other way,
            // radiusY below is zero or negative.
            if (x1 > x2)
            {
                float swap = x1;
                x1 = x2;
                x2 = swap;
            }
            if (y2 > y1)
            {
                float swap = y1;
                y1 = y2;
                y2 = swap;
            }
            float segmentAngle;
            int segmentCount;
            // Example: a 270-degree sweep gives ceil(270/90) = 3 segments of 90 degrees, and a
            // 100-degree sweep gives 2 segments of 50.
            if (Math.Abs(sweep) <= 90f)
            {
                segmentAngle = sweep;
                segmentCount = 1;
            }
            else
            {
                segmentCount = (int)Math.Ceiling(Math.Abs(sweep) / 90f);
                segmentAngle = sweep / segmentCount;
            }
            float centerX = (x1 + x2) / 2f;
            float centerY = (y1 + y2) / 2f;
            float radiusX = (x2 - x1) / 2f;
            float radiusY = (y2 - y1) / 2f;
            // halfAngle is half the segment angle in radians; kappa = 4/3·(1 − cos h)/sin h is the
            // control-point distance for a circular arc, about 0.5523 for a 90-degree segment.
            float halfAngle = segmentAngle * 0.008726646f;
            float kappa = (float)Math.Abs(1.3333333730697632 * (1.0 - Math.Cos(halfAngle)) / Math.Sin(halfAngle));
            for (int i = 0; i < segmentCount; i++)
            {
                // Each segment starts where the previous one ended, with both ends converted from
                // degrees to radians.
                float angle1 = (startAngle + i * segmentAngle) * 0.017453292f;
                float angle2 = (startAngle + (i + 1) * segmentAngle) * 0.017453292f;
                float sin1 = (float)Math.Sin(angle1);
                float sin2 = (float)Math.Sin(angle2);
                float cos1 = (float)Math.Cos(angle1);
                float cos2 = (float)Math.Cos(angle2);
                float[] points;
                // kappa is an absolute value, so the sign of segmentAngle chooses which way the
                // control points lean; each array holds start, two control points and end as x,y
                // pairs.
                if (segmentAngle > 0f)
                {
                    points = new float[]
                    {
                        centerX + radiusX * cos1, centerY - radiusY * sin1,
                        centerX + radiusX * (cos1 - kappa * sin1), centerY - radiusY * (sin1 + kappa * cos1),
                        centerX + radiusX * (cos2 + kappa * sin2), centerY - radiusY * (sin2 - kappa * cos2),
                        centerX + radiusX * cos2, centerY - radiusY * sin2
                    };
                }
                else
                {
                    points = new float[]
                    {
                        centerX + radiusX * cos1, centerY - radiusY * sin1,
                        centerX + radiusX * (cos1 + kappa * sin1), centerY - radiusY * (sin1 - kappa * cos1),
                        centerX + radiusX * (cos2 - kappa * sin2), centerY - radiusY * (sin2 + kappa * cos2),
                        centerX + radiusX * cos2, centerY - radiusY * sin2
                    };
                }
                segments.Add(points);
            }
            return segments;
        }

        private RectangleF ResolveRectangle(RectangleF rectangle)
        {
            RectangleF empty = RectangleF.Empty;
            // An empty argument is replaced by Frame when Frame is set; a non-empty argument
            // always wins.
            if (Frame != empty && rectangle == empty)
            {
                return Frame;
            }
            return rectangle;
        }

        private bool IsNonEmptyRectangle(RectangleF rectangle)
        {
            RectangleF empty = RectangleF.Empty;
            // A set Frame counts as a target even when the argument is empty.
            if (Frame != empty)
            {
                return true;
            }
            return rectangle != empty;
        }

        private bool HasRectangleTarget(RectangleF rectangle, RenderContext context)
        {
            if (IsNonEmptyRectangle(rectangle))
            {
                return true;
            }
            return context != null;
        }

        private float AdjustForPageOffset(float value)
        {
            // Child layouts subtract OriginY; top-level ones keep the value.
            if (HasParent)
            {
                return value - OriginY;
            }
            return value;
        }

        private float MeasureTextLine(string text, float width, FontHandle font, RenderContext context)
        {
            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }
            // width is the measured base width; with no context it is only rounded to three
            // decimals.
            float result = width;
            if (context == null)
            {
                return (float)Math.Round(result, 3);
            }
            // The per-character amount is added once per gap between characters (length − 1). For
            // TextElement metrics, gaps at spaces are left out when the per-space amount is also
            // set, and only a positive total is added.
            if (context.GetOffset() != 0f)
            {
                int spaceCount = 0;
                if (context.GetInset() != 0f)
                {
                    spaceCount = CountChar(text, ' ');
                }
                if (!((font as CanvasProxy).GetPageMetrics() is TextElement))
                {
                    result += (text.Length - 1) * ToPageUnit(context.GetOffset());
                }
                else
                {
                    float spacing = (text.Length - 1 - spaceCount) * ToPageUnit(context.GetOffset());
                    if (spacing > 0f)
                    {
                        result += spacing;
                    }
                }
            }
            // Example: "a b" (length 3, one space), width 10, ToPageUnit results of 1 for the
            // offset and 2 for the inset, non-TextElement metrics: 10 + 2·1 + 1·2 = 14; a gap of
            // 50 then halves it to 7.
            if (context.GetInset() != 0f)
            {
                int spaces = CountChar(text, ' ');
                result += spaces * ToPageUnit(context.GetInset());
            }
            // GetGap is a percentage unless it equals the no-index value; for example, 150 widens
            // the width by half.
            if (context.GetGap() != CanvasSettings.GetNoIndex())
            {
                result *= context.GetGap() / 100f;
            }
            return (float)Math.Round(result, 3);
        }

        private int CountChar(string text, char value)
        {
            if (text == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }
            int count = 0;
            int index = 0;
            while (true)
            {
                // The search resumes one past each hit, so adjacent matches are all counted; the
                // end check only stops the loop early.
                index = text.IndexOf(value, index);
                if (index == -1)
                {
                    break;
                }
                count++;
                index++;
                if (index == text.Length)
                {
                    break;
                }
            }
            return count;
        }
    }
}
