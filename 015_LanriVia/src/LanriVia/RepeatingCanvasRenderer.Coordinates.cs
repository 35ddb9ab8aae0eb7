/*
 * Maps drawing coordinates between the renderer's own space and page space, and writes path pieces
 * as text. When Alignment() returns 0, y runs downward from Top() inside a region of height
 * Height(), so points are mirrored as Height() - y - Top(); any other value just shifts by Left()
 * and Bottom(). ApplyPageTransform, the point and rectangle converters, and the offset helpers all
 * branch on that same value. BuildArcCurves splits an elliptical arc into cubic Bézier pieces, and
 * MeasureTextWidth adjusts a width using values read from a RenderContext.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradaVexPdf;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
    {
        private Transform ApplyPageTransform(Transform transform)
        {
            // A null transform throws before Alignment() is checked, so neither branch ever
            // returns null.
            if (transform == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            // Any nonzero alignment returns the caller's own instance, not a copy.
            if (Alignment() != 0)
            {
                return transform;
            }

            Transform result = new Transform();
            float height = Height();
            Matrix flip = new Matrix(1f, 0f, 0f, -1f, 0f, height);
            Matrix matrix = transform.Matrix().Clone();
            // Translate uses the default Prepend order, so flip sends (x, y) to (x - Left(),
            // Height() - y - Top()), the same mapping ToPdfPoint uses when alignment is 0.
            flip.Translate(0f - Left(), Top());
            // Prepending flip and appending its inverse gives flip × M × flip⁻¹: a point is taken
            // into local top-down space, transformed there, then mapped back to page space. The
            // clone keeps the caller's matrix unchanged.
            matrix.Multiply(flip, MatrixOrder.Prepend);
            flip.Invert();
            matrix.Multiply(flip, MatrixOrder.Append);
            result.SetMatrix(matrix);
            return result;
        }

        private void WritePoint(PointF point)
        {
            WriteCoordinates(point.X, point.Y);
        }

        /// <summary>
        /// Emits "x y l", a PDF line-to, so every point written here adds a straight segment to the
        /// current path.
        /// </summary>
        private void WriteCoordinates(float x, float y)
        {
            AppendText(PdfUtilities.FormatFloat(x));
            AppendText(" ");
            AppendText(PdfUtilities.FormatFloat(y));
            AppendText(" ");
            AppendText("l");
            AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
        }

        /// <summary>
        /// With alignment 0, y grows downward, so the offset is subtracted; otherwise it is added.
        /// </summary>
        private float AddOrSubtract(float value, float offset)
        {
            if (Alignment() == 0)
            {
                return value - offset;
            }
            return value + offset;
        }

        private float AddIfEnabled(float value, float offset)
        {
            if (Alignment() == 0)
            {
                return value + offset;
            }
            return value;
        }

        /// <summary>
        /// With Height() 800, Left() 10 and Top() 20 at alignment 0, (5, 30) becomes (15, 800 - 30
        /// - 20) = (15, 750).
        /// </summary>
        protected internal PointF ToPagePoint(float x, float y)
        {
            if (Alignment() == 0)
            {
                return new PointF(x + Left(), Height() - y - Top());
            }
            return new PointF(x + Left(), y + Bottom());
        }

        protected internal Point ToDevicePoint(int x, int y)
        {
            // Point.Ceiling rounds each coordinate up, so 14.2 becomes 15, never 14.
            return Point.Ceiling(ToPagePoint((float)x, (float)y));
        }

        private PointF TransformPoint(PointF point)
        {
            return ToPagePoint(point.X, point.Y);
        }

        private Point TransformPointInt(Point point)
        {
            return ToDevicePoint(point.X, point.Y);
        }

        private RectangleF TransformRectangle(RectangleF rectangle)
        {
            if (Alignment() == 0)
            {
                // Subtracting rectangle.Height moves Y from the top edge to the bottom edge after
                // the flip: with Height() 800, Top() 0, Y 100 and height 50, the result has Y 650.
                return new RectangleF(rectangle.X + Left(), Height() - rectangle.Y - Top() - rectangle.Height, rectangle.Width, rectangle.Height);
            }
            return new RectangleF(rectangle.X + Left(), rectangle.Y + Bottom(), rectangle.Width, rectangle.Height);
        }

        private PointF ToPdfPoint(float x, float y)
        {
            // The y mapping Height() - y - Top() is its own inverse, so only x changes direction
            // compared with ToPagePoint.
            if (Alignment() == 0)
            {
                return new PointF(x - Left(), Height() - y - Top());
            }
            return new PointF(x - Left(), y - Bottom());
        }

        private void WriteElement(RenderContext context)
        {
            // A null context still draws, using empty colors, and DrawRegionOutline receives the
            // null context.
            if (context == null)
            {
                DrawRegionOutline(PdfColor2.Empty(), PdfColor2.Empty(), context);
                return;
            }
            DrawRegionOutline(context.rz(), context.rx(), context);
        }

        private void WriteElementReversed(RenderContext context)
        {
            if (context == null)
            {
                DrawRegionFill(PdfColor2.Empty(), PdfColor2.Empty(), context);
                return;
            }
            DrawRegionFill(context.rz(), context.rx(), context);
        }

        private void WriteQuad(PointF start, PointF control1, PointF control2, PointF end, RenderContext context)
        {
            WriteCurveSegment(start.X, start.Y, control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y, context);
        }

        /// <summary>
        /// The start point is written as a line-to before the curve operands; AddPainted runs only
        /// when a context is given, and FinishPage ends each segment.
        /// </summary>
        private void WriteCurveSegment(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3, RenderContext context)
        {
            WriteCoordinates(x0, y0);
            if (context != null)
            {
                AddPainted(context.rs());
            }
            WriteCurveOperands(x1, y1, x2, y2, x3, y3);
            FinishPage();
        }

        private ArrayList BuildArcCurves(float left, float top, float right, float bottom, float startAngle, float sweepAngle)
        {
            float sweep = sweepAngle;
            ArrayList curves = new ArrayList();

            // Both pairs are ordered, so left ≤ right and top ≥ bottom. As a result radiusX is
            // never negative, and radiusY is never positive.
            if (left > right)
            {
                float swap = left;
                left = right;
                right = swap;
            }

            if (bottom > top)
            {
                float swap = top;
                top = bottom;
                bottom = swap;
            }

            float segmentSweep;
            int segmentCount;
            // No segment may exceed 90°: 270° gives 3 segments of 90°, and 200° gives ceil(2.22) =
            // 3 segments of about 66.67°. A sweep of 0 gives one segment whose kappa is 0/0, which
            // is NaN.
            if (Math.Abs(sweep) <= 90f)
            {
                segmentSweep = sweep;
                segmentCount = 1;
            }
            else
            {
                segmentCount = (int)Math.Ceiling((double)(Math.Abs(sweep) / 90f));
                segmentSweep = sweep / segmentCount;
            }

            float centerX = (left + right) / 2f;
            float centerY = (top + bottom) / 2f;
            float radiusX = (right - left) / 2f;
            float radiusY = (bottom - top) / 2f;
            // halfAngle is half the segment sweep in radians. The constant is π/360.
            float halfAngle = segmentSweep * 0.008726646f;
            // 4/3·(1 − cos h)/sin h equals 4/3·tan(θ/4), the usual control-arm length for a cubic
            // arc. For a 90° segment it is 4/3 · 0.2929 / 0.7071 ≈ 0.5523.
            float kappa = (float)Math.Abs(1.3333333730697632 * (1d - Math.Cos((double)halfAngle)) / Math.Sin((double)halfAngle));

            for (int i = 0; i < segmentCount; i++)
            {
                float angle0 = (startAngle + i * segmentSweep) * 0.017453292f;
                float angle1 = (startAngle + (i + 1) * segmentSweep) * 0.017453292f;
                float sin0 = (float)Math.Sin((double)angle0);
                float sin1 = (float)Math.Sin((double)angle1);
                float cos0 = (float)Math.Cos((double)angle0);
                float cos1 = (float)Math.Cos((double)angle1);

                float[] curve;
                // The tangent direction of the control points follows the sign of the sweep. Each
                // array holds start, control 1, control 2 and end as x, y pairs.
                if (segmentSweep > 0f)
                {
                    curve = new float[]
                    {
                        centerX + radiusX * cos0,
                        centerY - radiusY * sin0,
                        centerX + radiusX * (cos0 - kappa * sin0),
                        centerY - radiusY * (sin0 + kappa * cos0),
                        centerX + radiusX * (cos1 + kappa * sin1),
                        centerY - radiusY * (sin1 - kappa * cos1),
                        centerX + radiusX * cos1,
                        centerY - radiusY * sin1
                    };
                }
                else
                {
                    curve = new float[]
                    {
                        centerX + radiusX * cos0,
                        centerY - radiusY * sin0,
                        centerX + radiusX * (cos0 + kappa * sin0),
                        centerY - radiusY * (sin0 - kappa * cos0),
                        centerX + radiusX * (cos1 - kappa * sin1),
                        centerY - radiusY * (sin1 + kappa * cos1),
                        centerX + radiusX * cos1,
                        centerY - radiusY * sin1
                    };
                }

                curves.Add(curve);
            }

            return curves;
        }

        private RectangleF NormalizeRectangle(RectangleF rectangle)
        {
            RectangleF empty = RectangleF.Empty;
            // An empty rectangle falls back to Frame() when Frame() is set; otherwise the input is
            // returned as given.
            if (Frame() != empty && rectangle == empty)
            {
                return Frame();
            }
            return rectangle;
        }

        private bool IsNonEmptyRectangle(RectangleF rectangle)
        {
            RectangleF empty = RectangleF.Empty;
            // Any set Frame() counts as non-empty, whatever the argument is.
            if (Frame() != empty)
            {
                return true;
            }
            return rectangle != empty;
        }

        private bool HasVisibleArea(RectangleF rectangle, RenderContext context)
        {
            if (IsNonEmptyRectangle(rectangle))
            {
                return true;
            }
            return context != null;
        }

        private float AdjustForMargin(float value)
        {
            // Top() is subtracted only when HasSurface() is true.
            if (!HasSurface())
            {
                return value;
            }
            return value - Top();
        }

        private float MeasureTextWidth(string text, float width, TextFont font, RenderContext context)
        {
            if (text == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }

            float result = width;
            // With no context, the width is only rounded to three decimals.
            if (context == null)
            {
                return (float)Math.Round((double)result, 3);
            }

            if (context.rq() != 0f)
            {
                int spaceCount = 0;
                if (context.ro() != 0f)
                {
                    // Separators are counted only when context.ro() is nonzero. Otherwise
                    // spaceCount stays 0 and is not subtracted below.
                    spaceCount = CountSegments(text, ' ');
                }

                if (!(((object)font as FontMetrics2).ᜇ() is TextFont2))
                {
                    // Unless the font's ᜇ() result is a TextFont2, each gap between characters
                    // adds one unit. In the TextFont2 branch, spaces are left out and the amount
                    // is added only if positive, so an empty or all-space string adds nothing
                    // there.
                    result += (text.Length - 1) * TransformUnit(context.rq());
                }
                else
                {
                    float spacing = (text.Length - 1 - spaceCount) * TransformUnit(context.rq());
                    if (spacing > 0f)
                    {
                        result += spacing;
                    }
                }
            }

            // Example with "a b c", width 30, TransformUnit giving 1 for rq and 2 for ro: without
            // TextFont2 the width is 30 + 4 + 2·2 = 38, and with TextFont2 it is 30 + 2 + 4 = 36.
            if (context.ro() != 0f)
            {
                int wordCount = CountSegments(text, ' ');
                result += wordCount * TransformUnit(context.ro());
            }

            if (context.rk() != Canvas.ᜧ())
            {
                // context.rk() is taken as a percentage, so 50 halves the width, and a value equal
                // to Canvas.ᜧ() leaves it unscaled.
                result *= context.rk() / 100f;
            }

            return (float)Math.Round((double)result, 3);
        }

        private int CountSegments(string text, char separator)
        {
            if (text == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("repeatedCanvas.JAVA.INVALID.INSERTING.OUTSIDE.PAGE", 16));
            }

            // Counts each occurrence of separator; empty text returns 0. The length check stops
            // the search once the separator is the last character, so IndexOf is never called with
            // a start past the end.
            int count = 0;
            int index = 0;
            while (true)
            {
                index = text.IndexOf(separator, index);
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
