/*
 * Bounds tests and layout helpers for the repeating canvas renderer. They check whether points,
 * rectangles, sizes and curve segments go past the usable height, and shift coordinates so their
 * smallest Y becomes zero. They also map points through a matrix and place an image element. Each
 * bounds test passes a Y value through AdjustForMargin and compares it with InnerHeight, returning
 * true once a value is greater. LayoutElement converts position and size, emits a
 * translate-and-scale transform and the image label, then applies page state and finishes the
 * page.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using DradaVexPdf;
using LanriVia;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer : IRenderContext, IElementRenderer
    {
        /// <summary>
        /// A 1x1 bitmap is created only to get a Graphics object. Multiplying its transform by the
        /// matrix and converting World to Page coordinates applies the matrix to the array, so the
        /// caller's points are overwritten in place.
        /// </summary>
        internal static void TransformPoints(Matrix A_0, PointF[] A_1)
        {
            Bitmap bitmap;
            if (A_0 == null)
            {
                throw new Exception("Invalid canvas transform matrix.");
            }
            if (A_1 == null)
            {
                throw new Exception("Null world points array.");
            }
            bitmap = new Bitmap(1, 1);
            try
            {
                Graphics graphics = Graphics.FromImage(bitmap);
                try
                {
                    graphics.MultiplyTransform(A_0);
                    graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, A_1);
                }
                finally
                {
                    if (graphics != null)
                    {
                        graphics.Dispose();
                    }
                }
            }
            finally
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }
        }

        /// <summary>
        /// Only the point's Y is margin-adjusted; each segment's Y is added to that adjusted value
        /// as an offset. With adjusted Y 100, a segment Y of 50 and InnerHeight 120, the sum 150
        /// returns true. For an empty array, only the point is tested.
        /// </summary>
        private bool OffsetToLowest(PointF A_0, CurveSegment[] A_1)
        {
            if (A_1 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            A_0.Y = this.AdjustForMargin(A_0.Y);
            float num = A_0.Y;
            if (num > this.InnerHeight())
            {
                return true;
            }
            bool flag = false;
            int i = 0;
            int num2 = A_1.Length;
            while (i < num2)
            {
                if (A_1[i].GetPoint().Y + num > this.InnerHeight())
                {
                    return true;
                }
                i++;
            }
            return flag;
        }

        /// <summary>
        /// Returns true as soon as any margin-adjusted Y is greater than InnerHeight; an empty
        /// array gives false.
        /// </summary>
        private bool AllWithinBounds(PointF[] A_0)
        {
            if (A_0 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
            bool flag = false;
            int i = 0;
            int num = A_0.Length;
            while (i < num)
            {
                if (this.AdjustForMargin(A_0[i].Y) > this.InnerHeight())
                {
                    return true;
                }
                i++;
            }
            return flag;
        }

        private bool EitherExceedsLimit(PointF A_0, PointF A_1)
        {
            float num = this.AdjustForMargin(A_0.Y);
            float num2 = this.AdjustForMargin(A_1.Y);
            return (double)num > this.InnerHeight() || (double)num2 > this.InnerHeight();
        }

        private bool RectangleExceedsBottom(RectangleF A_0)
        {
            return this.AdjustForMargin(A_0.Y + A_0.Height) > this.InnerHeight();
        }

        /// <summary>
        /// The two extents are added to the point's Y before the margin adjustment, not after.
        /// </summary>
        private bool OffsetExceedsLimit(PointF A_0, float A_1, float A_2)
        {
            return this.AdjustForMargin(A_0.Y + A_1 + A_2) > this.InnerHeight();
        }

        private bool SizeExceedsLimit(PointF A_0, SizeF A_1)
        {
            return this.AdjustForMargin(A_0.Y + A_1.Height) > this.InnerHeight();
        }

        private bool AnyExceedsLimit(PointF A_0, PointF A_1, PointF A_2, PointF A_3)
        {
            if ((double)this.AdjustForMargin(A_0.Y) > this.InnerHeight() || (double)this.AdjustForMargin(A_1.Y) > this.InnerHeight() || (double)this.AdjustForMargin(A_2.Y) > this.InnerHeight() || (double)this.AdjustForMargin(A_3.Y) > this.InnerHeight())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both points are rebased on the smaller Y: Ys of 30 and 10 become 20 and 0, keeping their
        /// gap.
        /// </summary>
        private void AlignToMinimum(ref PointF A_0, ref PointF A_1)
        {
            float num = (float)Math.Min((double)A_0.Y, (double)A_1.Y);
            A_0.Y -= num;
            A_1.Y -= num;
        }

        /// <summary>
        /// The rectangle is a value copy, so the caller's rectangle is unchanged and the result
        /// must be used.
        /// </summary>
        private RectangleF ZeroRectangleY(RectangleF A_0)
        {
            A_0.Y = 0f;
            return A_0;
        }

        private void ShiftByMinimum(ref PointF A_0, ref PointF A_1, ref PointF A_2, ref PointF A_3)
        {
            float num = PdfUtilities.MinYOfCorners(A_0, A_1, A_2, A_3);
            A_0.Y -= num;
            A_1.Y -= num;
            A_2.Y -= num;
            A_3.Y -= num;
        }

        private PointF ZeroY(PointF A_0)
        {
            A_0.Y = 0f;
            return A_0;
        }

        /// <summary>
        /// Y becomes InnerHeight minus the mean of the two values: with InnerHeight 200, 40 and 60
        /// give 150.
        /// </summary>
        private PointF CenterVertically(PointF A_0, float A_1, float A_2)
        {
            A_0.Y = this.InnerHeight() - (A_1 + A_2) / 2f;
            return A_0;
        }

        /// <summary>
        /// The distance from ClosestCurveDistance is subtracted from the point and from every
        /// segment point, so the point and segments move together and keep their relative
        /// positions.
        /// </summary>
        private PointF OffsetPointsToLowest(PointF A_0, CurveSegment[] A_1)
        {
            if (A_1 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }
            float num;
            PdfUtilities.ClosestCurveDistance(A_0, A_1, out num);
            A_0.Y -= num;
            int i = 0;
            int num2 = A_1.Length;
            while (i < num2)
            {
                A_1[i].SetPoint(new PointF(A_1[i].GetPoint().X, A_1[i].GetPoint().Y - num));
                i++;
            }
            return A_0;
        }

        /// <summary>
        /// The caller's array is changed and the same array is returned. Ys of 5 and 12 become 0
        /// and 7.
        /// </summary>
        private PointF[] ShiftPointsDown(PointF[] A_0)
        {
            if (A_0 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            float num = PdfUtilities.MinYOfPoints(A_0);
            int i = 0;
            int num2 = A_0.Length;
            while (i < num2)
            {
                PointF[] array = A_0;
                int num3 = i;
                // Indexing the array element directly changes the stored struct rather than a copy
                // of it.
                array[num3].Y -= num;
                i++;
            }
            return A_0;
        }

        /// <summary>
        /// Returns null without drawing when PaintPathArea reports true. Otherwise it draws the
        /// image and returns its wrapper.
        /// </summary>
        private LayoutBox LayoutElement(PointF A_0, LayoutBox A_1, SizeF A_2, RenderContext A_3, RectangleF A_4)
        {
            Transform transform;
            if (A_1 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }
            if (this.PaintPathArea(A_0, A_1, A_2, A_3, A_4))
            {
                return null;
            }
            ContainerElement containerElement = A_1 as ContainerElement;
            // The container is registered as a resource only when it has a key not yet present
            // among the registered keys.
            if (containerElement.Key() != null && !this.context.Resources().Keys().Contains(containerElement.Key()))
            {
                this.context.Resources().Register(containerElement);
            }
            // An image whose label text equals null is first resolved through the image cache
            // before use.
            if (TextElement.ValueEquals(containerElement.Image().LabelText(), (TextElement)null))
            {
                containerElement = this.layoutContext.ImageCache().Resolve(containerElement) as ContainerElement;
            }
            ImageWrapper imageWrapper = containerElement.Image();
            A_0 = this.TransformPoint2(A_0);
            A_2 = this.TransformSize(A_2);
            if (imageWrapper == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }
            imageWrapper.SetColorSpace(imageWrapper.ColorSpace());
            if (A_3 != null)
            {
                // A supplied context's color space replaces the image's own.
                imageWrapper.SetColorSpace(A_3.ColorSpace());
            }
            if (A_3 == null)
            {
                // Page options are created only after the color space step, so a missing context
                // leaves the image's color space as it was.
                A_3 = this.CreatePageOptions();
            }
            this.RenderCanvasRect(A_3, A_4);
            // A zero or negative width or height falls back to the element's pixel size, converted
            // to points.
            if (A_2.Width <= 0f)
            {
                A_2.Width = PdfUtilities.ConvertUnits((float)A_1.PixelWidth(), UnitKind.Pixel, UnitKind.Point);
            }
            if (A_2.Height <= 0f)
            {
                A_2.Height = PdfUtilities.ConvertUnits((float)A_1.PixelHeight(), UnitKind.Pixel, UnitKind.Point);
            }
            // The point goes through TransformPoint2 early and through TransformPoint only after
            // the size is final.
            A_0 = this.TransformPoint(A_0);
            // The scaled unit square extends from the translation origin by Height, so lowering Y
            // by the height puts the image's other vertical edge at the transformed position.
            A_0.Y -= A_2.Height;
            transform = new Transform();
            transform.Translate(A_0.X, A_0.Y);
            // Translate then scale maps the unit image square onto a Width by Height box at the
            // adjusted point.
            transform.Scale(A_2.Width, A_2.Height);
            this.AppendOperand(transform);
            // The transform operand must be appended before the image label token is emitted, and
            // page state is applied afterwards.
            this.EmitToken(imageWrapper.LabelText());
            this.ApplyPageState(A_3);
            this.FinishPage();
            this.context.Resources().Register(containerElement);
            return imageWrapper;
        }
    }
}
