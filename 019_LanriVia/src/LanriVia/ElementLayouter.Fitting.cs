/*
 * Holds the page-fit predicates and Y-normalising helpers of the layouter, plus a few factory and
 * unit-conversion pass-throughs. Each predicate shifts Y values through AdjustForPageOffset and
 * returns true as soon as a shifted value is greater than AvailableHeight. A true result therefore
 * means part of the shape lies past the available height. The normalising helpers subtract a
 * common Y offset, keeping relative positions, or set Y to 0 on a copy. CenterVertically places a
 * point relative to AvailableHeight.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradaVexPdf;

namespace LanriVia
{
    internal partial class ElementLayouter : CanvasContent, IRenderable
    {
        #region Public methods

        /// <summary>
        /// Both overloads wrap the integer in a ScalingOptions that is returned as a PdfOpacity;
        /// the second overload also passes the blend mode.
        /// </summary>
        public PdfOpacity CreateLayoutElement(int value)
        {
            return new ScalingOptions(value);
        }

        public PdfOpacity CreateLayoutElement(int value, BlendMode blendMode)
        {
            return new ScalingOptions(value, blendMode);
        }

        /// <summary>
        /// A null image throws; otherwise the conversion is left entirely to
        /// ImageNodeFactory.CreateFromImage.
        /// </summary>
        public INode ConvertImage(Image image)
        {
            if (image == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

            return ImageNodeFactory.CreateFromImage(image);
        }

        public float ConvertUnits(float value, DpiSettings fromUnit, DpiSettings toUnit)
        {
            return PdfHelper.ConvertUnits(value, fromUnit, toUnit);
        }

        #endregion

        #region Private/Protected methods

        /// <summary>
        /// Transforms the points in place. The matrix is multiplied into the world transform of a
        /// Graphics created on a throwaway 1x1 bitmap, and the array is mapped from World to Page
        /// space. Both the bitmap and the Graphics are disposed before the method returns.
        /// </summary>
        internal static void TransformPoints(Matrix matrix, PointF[] points)
        {
            if (matrix == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

            if (points == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.MultiplyTransform(matrix);
                    graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, points);
                }
            }
        }

        /// <summary>
        /// Only the start Y goes through AdjustForPageOffset. Each segment's ThirdPoint.Y is added
        /// to that converted start as an offset, without its own conversion. For example, with a
        /// converted start of 700, a segment Y of 120 and AvailableHeight 800, the sum is 820,
        /// which is greater than 800, so the result is true.
        /// </summary>
        private bool CanFitLine(PointF pt, PathSegment[] segments)
        {
            if (segments == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

            //  convert Y
            pt.Y = AdjustForPageOffset(pt.Y);
            float startY = pt.Y;

            // A start already past the limit returns true without reading the segments. A start
            // within the limit with an empty array returns false.
            if (startY > AvailableHeight)
                return true;

            bool exceedsPage = false;

            for (int i = 0; i < segments.Length; i++)
            {
                if (startY + segments[i].ThirdPoint.Y > AvailableHeight)
                {
                    exceedsPage = true;
                    break;
                }
            }

            return exceedsPage;
        }

        /// <summary>
        /// Stops at the first point whose converted Y exceeds AvailableHeight; an empty array
        /// returns false.
        /// </summary>
        private bool CheckPointsBelowLimit(PointF[] points)
        {
            if (points == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

            bool exceedsPage = false;

            for (int i = 0; i < points.Length; i++)
            {
                //  convert Y
                if (AdjustForPageOffset(points[i].Y) > AvailableHeight)
                {
                    exceedsPage = true;
                    break;
                }
            }

            return exceedsPage;
        }

        /// <summary>
        /// Returns true if either converted Y exceeds the limit. A value exactly equal to
        /// AvailableHeight does not count.
        /// </summary>
        private bool IsBelowPageEnd(PointF firstPoint, PointF secondPoint)
        {
            //  convert Y
            float firstY = AdjustForPageOffset(firstPoint.Y);
            float secondY = AdjustForPageOffset(secondPoint.Y);

            if (firstY > AvailableHeight)
                return true;

            return secondY > AvailableHeight;
        }

        /// <summary>
        /// Only the bottom edge, Y + Height, is tested. If AdjustForPageOffset left the value
        /// unchanged, Y 750 and Height 60 would give 810 &gt; 800 against AvailableHeight 800, so
        /// the result would be true.
        /// </summary>
        private bool FitsRectangle(RectangleF rect)
        {
            return AdjustForPageOffset(rect.Y + rect.Height) > AvailableHeight;
        }

        /// <summary>
        /// Both offsets are added to the location's Y before conversion, so their order does not
        /// affect the result.
        /// </summary>
        private bool FitsOffsetBox(PointF payloadLocation, float firstOffset, float secondOffset)
        {
            return AdjustForPageOffset(payloadLocation.Y + firstOffset + secondOffset) > AvailableHeight;
        }

        private bool FitsSize(PointF payloadLocation, SizeF payloadSize)
        {
            return AdjustForPageOffset(payloadLocation.Y + payloadSize.Height) > AvailableHeight;
        }

        /// <summary>
        /// The corners are checked in order and the first one past AvailableHeight returns true; X
        /// values are never examined.
        /// </summary>
        private bool FitsAllCorners(PointF topLeft, PointF bottomLeft, PointF topRight, PointF bottomRight)
        {
            //  convert Y
            float topLeftY = AdjustForPageOffset(topLeft.Y);
            //  convert Y
            float bottomLeftY = AdjustForPageOffset(bottomLeft.Y);
            //  convert Y
            float topRightY = AdjustForPageOffset(topRight.Y);
            //  convert Y
            float bottomRightY = AdjustForPageOffset(bottomRight.Y);

            if (topLeftY > AvailableHeight)
                return true;

            if (bottomLeftY > AvailableHeight)
                return true;

            if (topRightY > AvailableHeight)
                return true;

            return bottomRightY > AvailableHeight;
        }

        /// <summary>
        /// Subtracts the smaller Y from both points through ref, keeping their difference. For
        /// example, Y values 30 and 50 become 0 and 20.
        /// </summary>
        private void NormalizeOffsets(ref PointF firstPoint, ref PointF secondPoint)
        {
            float yOffset = Math.Min(firstPoint.Y, secondPoint.Y);
            firstPoint.Y -= yOffset;
            secondPoint.Y -= yOffset;
        }

        /// <summary>
        /// RectangleF is a struct passed by value, so only the returned copy has Y set to 0 and the
        /// caller's rectangle is unchanged.
        /// </summary>
        private RectangleF ResetRectangleTop(RectangleF rect)
        {
            rect.Y = 0;
            return rect;
        }

        /// <summary>
        /// Applies the same shift as NormalizeOffsets to four points, taking the common offset from
        /// PdfHelper.MinYOfFourPoints.
        /// </summary>
        private void NormalizeFourPoints(ref PointF firstPoint, ref PointF secondPoint, ref PointF thirdPoint, ref PointF fourthPoint)
        {
            float yOffset = PdfHelper.MinYOfFourPoints(firstPoint, secondPoint, thirdPoint, fourthPoint);
            firstPoint.Y -= yOffset;
            secondPoint.Y -= yOffset;
            thirdPoint.Y -= yOffset;
            fourthPoint.Y -= yOffset;
        }

        private PointF ResetPointY(PointF point)
        {
            point.Y = 0;
            return point;
        }

        /// <summary>
        /// Sets Y to AvailableHeight minus the mean of the two heights and leaves X as it is. For
        /// example, AvailableHeight 800 with heights 100 and 60 gives Y = 800 - 80 = 720.
        /// </summary>
        private PointF CenterVertically(PointF point, float firstHeight, float secondHeight)
        {
            point.Y = AvailableHeight - (firstHeight + secondHeight) / 2f;
            return point;
        }

        /// <summary>
        /// Subtracts the offset reported by PdfHelper.MeasurePathExtent from the point and from
        /// every segment's ThirdPoint. FirstPoint and SecondPoint are not shifted. The segments
        /// array is changed in place, while the point is returned as a new value.
        /// </summary>
        private PointF OffsetLines(PointF point, PathSegment[] segments)
        {
            if (segments == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));

            float yOffset;
            PdfHelper.MeasurePathExtent(point, segments, out yOffset);
            point.Y -= yOffset;

            for (int i = 0; i < segments.Length; i++)
            {
                PointF thirdPoint = segments[i].ThirdPoint;
                segments[i].ThirdPoint = new PointF(thirdPoint.X, thirdPoint.Y - yOffset);
            }

            return point;
        }

        /// <summary>
        /// Subtracts the PdfHelper.MinYOfPoints value from every Y in place and returns the same
        /// array instance, so the caller's array changes too.
        /// </summary>
        private PointF[] ShiftPointsDown(PointF[] points)
        {
            if (points == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));

            float yOffset = PdfHelper.MinYOfPoints(points);

            for (int i = 0; i < points.Length; i++)
                points[i].Y -= yOffset;

            return points;
        }

        #endregion
    }
}
