/*
 * Paints path and bitmap drawing records that arrive as raw record pointers. Each handler first
 * reads the record into a typed struct through ᜃ(record, type) and works out the target area. When
 * asp() reports coverage for that area, the handler skips drawing. Otherwise it sets the segment,
 * box and frame arrays for that area, draws, and resets the arrays to null. The bitmap handlers
 * find pixel data by an offset from the record start, transform and truncate their rectangles, and
 * then hand off to RenderPicture or a draw call that also takes a mask.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace LanriVia
{
    internal partial class PathRenderer : IPathRenderer
    {
        /// <summary>
        /// Fills and strokes the value from yb() only when it exists and ᜠ() is false. The native
        /// StrokeAndFillPath call and the reset through xw(null) run after the branch whether or
        /// not anything was drawn.
        /// </summary>
        private void PaintFillAndStrokePath(IntPtr record)
        {
            RectangleF bounds;
            bool covered;

            ᜃ(record, typeof(PathElement));

            if (ᜇ().yb() != null && !ᜇ().ᜠ())
            {
                // Closing every figure makes the stroke also draw each figure's closing edge, so
                // the outline matches the filled area.
                ᜇ().yb().CloseAllFigures();
                ᜇ().yb().FillMode = ᜇ().ᜤ();

                // Bounds are measured after ᜄ().Transform is applied; every area query below adds
                // asv() to the Y value.
                bounds = ᜇ().yb().GetBounds(ᜄ().Transform);
                covered = false;

                // The coverage query runs only when asp().ᜁ() is positive; otherwise covered stays
                // false and drawing goes ahead.
                if (renderContext.asp().ᜁ() > 0)
                    covered = renderContext.asp().ᜁ(bounds.X, renderContext.asv() + bounds.Y, bounds.Width, bounds.Height);

                if (!covered)
                {
                    // Segments are chosen only by vertical range: a start at asv() plus the top,
                    // and the height.
                    if (isActive)
                    {
                        RectangleF pathBounds = ᜇ().yb().GetBounds(ᜄ().Transform);

                        LayoutSegment[] segments = renderContext.asj().ᜁ(renderContext.asv() + pathBounds.Y, renderContext.asf().ᜅ, pathBounds.Height);

                        ᜃ(segments);
                    }

                    // Boxes and frames are looked up only when their collections report a positive
                    // count; otherwise the arrays set earlier stay in place for the draw.
                    if (renderContext.asl().ᜃ() > 0)
                    {
                        PageBox[] boxes = renderContext.asl().ᜂ(renderContext.asf().ᜅ, bounds.X, renderContext.asv() + bounds.Y,
                            bounds.Width, bounds.Height);

                        ᜃ(boxes);
                    }

                    if (renderContext.asn().ᜃ() > 0)
                    {
                        PageFrame[] frames = renderContext.asn().ᜂ(renderContext.asf().ᜅ, bounds.X, renderContext.asv() + bounds.Y, bounds.Width,
                                                    bounds.Height);

                        ᜃ(frames);
                    }

                    // The fill is drawn before the stroke, so the outline is painted over the
                    // fill.
                    if (ᜇ().xz() != null && renderContext.ᥑ())
                        ᜉ().vp(ᜇ().xz(), ᜇ().yb());

                    if (ᜇ().ya() != null)
                        ᜉ().ᝋ(ᜇ().ya(), ᜇ().yb());

                    // Segments are cleared only when they were set above. Boxes and frames are
                    // always cleared so the next record does not draw with this record's arrays.
                    if (isActive)
                        ᜃ((LayoutSegment[])null);

                    ᜃ((PageBox[])null);
                    ᜃ((PageFrame[])null);
                }
            }

            GdiNative.StrokeAndFillPath(ᜇ().xu());
            // Clears the stored value so the next record starts without it.
            ᜇ().xw((GraphicsPath)null);
        }

        /// <summary>
        /// Works the same way as the fill-and-stroke handler, but it needs ya() to be non-null and
        /// leaves open figures unclosed, so no closing edge is stroked.
        /// </summary>
        private void PaintStrokePath(IntPtr record)
        {
            RectangleF bounds;
            bool covered;

            ᜃ(record, typeof(PathElement));

            if (ᜇ().yb() != null && !ᜇ().ᜠ() && ᜇ().ya() != null)
            {
                ᜇ().yb().FillMode = ᜇ().ᜤ();

                bounds = ᜇ().yb().GetBounds(ᜄ().Transform);
                covered = false;

                if (renderContext.asp().ᜁ() > 0)
                    covered = renderContext.asp().ᜁ(bounds.X, renderContext.asv() + bounds.Y, bounds.Width, bounds.Height);

                if (!covered)
                {
                    if (isActive)
                    {
                        RectangleF pathBounds = ᜇ().yb().GetBounds(ᜄ().Transform);

                        LayoutSegment[] segments = renderContext.asj().ᜁ(renderContext.asv() + pathBounds.Y, renderContext.asf().ᜅ, pathBounds.Height);

                        ᜃ(segments);
                    }

                    if (renderContext.asl().ᜃ() > 0)
                    {
                        PageBox[] boxes = renderContext.asl().ᜂ(renderContext.asf().ᜅ, bounds.X, renderContext.asv() + bounds.Y,
                                                    bounds.Width, bounds.Height);

                        ᜃ(boxes);
                    }

                    if (renderContext.asn().ᜃ() > 0)
                    {
                        PageFrame[] frames = renderContext.asn().ᜂ(renderContext.asf().ᜅ, bounds.X, renderContext.asv() + bounds.Y, bounds.Width,
                                                    bounds.Height);

                        ᜃ(frames);
                    }

                    // Only the stroke is drawn here; xz() is never used.
                    ᜉ().ᝋ(ᜇ().ya(), ᜇ().yb());

                    if (isActive)
                        ᜃ((LayoutSegment[])null);

                    ᜃ((PageBox[])null);
                    ᜃ((PageFrame[])null);
                }
            }

            // The native StrokePath call runs even when the branch above was skipped.
            GdiNative.StrokePath(ᜇ().xu());
            ᜇ().xw((GraphicsPath)null);
        }

        private void RenderImageWithPadding(IntPtr record)
        {
            ImageElement element = (ImageElement)ᜃ(record, typeof(ImageElement));

            // The pixel data lies inside the record at ᜇ minus 2*wl from its start. For example,
            // ᜇ=100 and wl=4 give offset 92, so bitsPtr is record+92.
            int offset = element.ᜇ - 2 * wl;

            IntPtr bitsPtr = new IntPtr(record.ToInt64() + offset);

            // The struct read at the data pointer is discarded.
            ᜃ(bitsPtr, typeof(ClipElement));

            int usage = element.ᜉ;
            uint size = element.ᜊ;
            Rectangle sourceRect = new Rectangle(element.ᜃ, element.ᜄ, element.ᜅ, element.ᜆ);
            Rectangle destRect = new Rectangle(element.ᜁ, element.ᜂ, element.ᜍ, element.ᜎ);

            // Both rectangles pass through ᜃ(Rectangle), then Truncate drops each fraction toward
            // zero, so an X of 10.7 becomes 10.
            destRect = Rectangle.Truncate(ᜃ(destRect));
            sourceRect = Rectangle.Truncate(ᜃ(sourceRect));

            RenderPicture(usage, size, record, bitsPtr, destRect, sourceRect, (ElementKind)element.ᜌ, element.ᜋ);
        }

        /// <summary>
        /// When asf().ᜉ is false, a record whose ᜀ.ᜈ() or ᜀ.ᜉ() is negative is dropped with no
        /// drawing.
        /// </summary>
        private void RenderImageClipped(IntPtr record)
        {
            ImageSpec spec = (ImageSpec)ᜃ(record, typeof(ImageSpec));

            if (!renderContext.asf().ᜉ)
            {
                if (spec.ᜀ.ᜈ() < 0 || spec.ᜀ.ᜉ() < 0)
                    return;
            }

            int offset = spec.ᜋ - 2 * wl;

            IntPtr bitsPtr = new IntPtr(record.ToInt64() + offset);

            ᜃ(bitsPtr, typeof(ClipElement));

            int usage = spec.ᜍ;
            uint size = spec.ᜎ;
            // Source and destination share the width ᜃ and height ᜄ, so the picture is copied
            // without scaling.
            Rectangle sourceRect = new Rectangle(spec.ᜆ, spec.ᜇ, spec.ᜃ, spec.ᜄ);
            Rectangle destRect = new Rectangle(spec.ᜁ, spec.ᜂ, spec.ᜃ, spec.ᜄ);

            destRect = Rectangle.Truncate(ᜃ(destRect));
            sourceRect = Rectangle.Truncate(ᜃ(sourceRect));

            RenderPicture(usage, size, record, bitsPtr, destRect, sourceRect, spec.ᜅ, spec.ᜊ);
        }

        /// <summary>
        /// Works like the clipped handler, except that the source has its own size ᜏ×ᜐ, so the
        /// picture can be stretched into the destination.
        /// </summary>
        private void RenderImageFramed(IntPtr record)
        {
            ImageFrameSpec spec = (ImageFrameSpec)ᜃ(record, typeof(ImageFrameSpec));

            if (!renderContext.asf().ᜉ)
            {
                if (spec.ᜀ.ᜈ() < 0 || spec.ᜀ.ᜉ() < 0)
                    return;
            }

            int offset = spec.ᜋ - 2 * wl;

            IntPtr bitsPtr = new IntPtr(record.ToInt64() + offset);

            ᜃ(bitsPtr, typeof(ClipElement));

            int usage = spec.ᜍ;
            uint size = spec.ᜎ;
            Rectangle sourceRect = new Rectangle(spec.ᜆ, spec.ᜇ, spec.ᜏ, spec.ᜐ);
            Rectangle destRect = new Rectangle(spec.ᜁ, spec.ᜂ, spec.ᜃ, spec.ᜄ);

            destRect = Rectangle.Truncate(ᜃ(destRect));
            sourceRect = Rectangle.Truncate(ᜃ(sourceRect));

            RenderPicture(usage, size, record, bitsPtr, destRect, sourceRect, spec.ᜅ, spec.ᜊ);
        }

        /// <summary>
        /// The record carries two bitmaps, a main image at offset ᜋ and a mask at offset bhx. Each
        /// is built only when both its usage and size values are positive.
        /// </summary>
        private void RenderBitmapWithMatrix(IntPtr record)
        {
            BitmapSpec spec = (BitmapSpec)ᜃ(record, typeof(BitmapSpec));

            int offset = spec.ᜋ - 2 * wl;

            IntPtr bitsPtr = new IntPtr(record.ToInt64() + offset);

            int usage = spec.ᜍ;
            uint size = spec.ᜎ;

            Bitmap image = null;

            if (usage > 0 && size > 0)
                image = CreateBitmapFromDib(usage, size, record, bitsPtr, spec.ᜊ);

            offset = spec.bhx - 2 * wl;

            bitsPtr = new IntPtr(record.ToInt64() + offset);

            ᜃ(bitsPtr, typeof(ClipElement));
            ᜃ(bitsPtr, typeof(BorderElement));

            // hasMask is passed as true even when no mask bitmap is built.
            bool hasMask = true;
            usage = spec.bhz;
            size = spec.bia;

            Bitmap mask = null;

            if (usage > 0 && size > 0)
                mask = CreateBitmapFromDibInfo(usage, size, record, bitsPtr, spec.ᜑ);

            Rectangle destRect = new Rectangle(spec.ᜁ, spec.ᜂ, spec.ᜃ, spec.ᜄ);
            Rectangle sourceRect = new Rectangle(spec.ᜆ, spec.ᜇ, spec.ᜃ, spec.ᜄ);
            // The destination, source and mask rectangles all use the size ᜃ×ᜄ.
            Rectangle maskRect = new Rectangle(spec.ᜏ, spec.ᜐ, spec.ᜃ, spec.ᜄ);

            destRect = Rectangle.Truncate(ᜃ(destRect));
            maskRect = Rectangle.Truncate(ᜃ(maskRect));
            sourceRect = Rectangle.Truncate(ᜃ(sourceRect));

            // Only the source corners go through the matrix. A scale of 2 maps (1,1)-(3,4) to
            // (2,2)-(6,8), giving a rectangle of 2,2,4,6. If the transform throws, the
            // untransformed rectangle is kept. The matrix is disposed in both cases.
            Matrix transform = ToMatrix(spec.ᜈ);

            try
            {
                Point[] corners = new Point[]
                {
                    new Point(sourceRect.Left, sourceRect.Top),
                    new Point(sourceRect.Right, sourceRect.Bottom)
                };

                transform.TransformPoints(corners);

                sourceRect = new Rectangle(corners[0].X, corners[0].Y,
                    corners[1].X - corners[0].X, corners[1].Y - corners[0].Y);
            }
            catch { }
            finally
            {
                transform.Dispose();
            }

            // With no main image nothing is drawn, and the mask is disposed so it is not left
            // behind.
            if (image == null)
            {
                if (mask != null)
                    mask.Dispose();
                return;
            }

            RectangleF bounds = destRect;

            // The image is cropped only when the source is smaller than the whole image. For a
            // 100×50 image, a source of 0,0,100,50 is used as it is. The old image is disposed
            // only after CropBitmap succeeds, so on failure the uncropped image is drawn.
            if (sourceRect.Left > 0 || sourceRect.Top > 0 ||
                sourceRect.Width < image.Width || sourceRect.Height < image.Height)
            {
                try
                {
                    Bitmap cropped = CropBitmap(image, sourceRect);
                    image.Dispose();
                    image = cropped;
                }
                catch { }
            }

            if (mask != null && (maskRect.Left > 0 || maskRect.Top > 0 ||
                maskRect.Width < mask.Width || maskRect.Height < mask.Height))
            {
                try
                {
                    Bitmap monochrome = null;

                    try
                    {
                        // If extraction fails, the mask is disposed and set to null before the
                        // rethrow reaches the outer catch. Drawing then goes ahead without a mask.
                        monochrome = ExtractMonochromeBitmap(mask, maskRect);
                    }
                    catch
                    {
                        mask.Dispose();
                        mask = null;
                        throw;
                    }

                    mask.Dispose();
                    mask = monochrome;
                }
                catch { }
            }

            bool covered = false;

            if (renderContext.asp().ᜁ() > 0)
                covered = renderContext.asp().ᜁ(bounds.X, renderContext.asv() + bounds.Y, bounds.Width, bounds.Height);

            if (!covered)
            {
                if (isActive)
                {
                    // Unlike the path handlers, the segment range comes from the integer
                    // destination rectangle, widened to double.
                    LayoutSegment[] segments = renderContext.asj().ᜁ((double)(renderContext.asv() + destRect.Y), renderContext.asf().ᜅ,
                        (double)destRect.Height);

                    ᜃ(segments);
                }

                if (renderContext.asl().ᜃ() > 0)
                {
                    PageBox[] boxes = renderContext.asl().ᜂ(renderContext.asf().ᜅ, bounds.X, renderContext.asv() + bounds.Y,
                        bounds.Width, bounds.Height);

                    ᜃ(boxes);
                }

                if (renderContext.asn().ᜃ() > 0)
                {
                    PageFrame[] frames = renderContext.asn().ᜂ(renderContext.asf().ᜅ, bounds.X, renderContext.asv() + bounds.Y,
                        bounds.Width, bounds.Height);

                    ᜃ(frames);
                }

                // Arrays set above are in place during this call and are cleared right after it.
                ᜉ().ᝉ(image, ᜇ().xz(), destRect, sourceRect, (uint)spec.ᜅ, false, mask, hasMask);

                if (isActive)
                    ᜃ((LayoutSegment[])null);

                ᜃ((PageBox[])null);
                ᜃ((PageFrame[])null);
            }

            // Both bitmaps are released even when the area was covered and nothing was drawn.
            image.Dispose();

            if (mask != null)
                mask.Dispose();
        }
    }
}
