/*
 * Draws stroked rectangles and images, and prepares bitmaps for brush fills, masks and palettes.
 * DrawRectangle follows the same check, build context, flush and render order as the fill methods.
 * The image methods build a context with PdfContentBuilder.BeginContent, flush the queue, and send
 * DrawImage to the primary Renderer or to each segment page, and in both modes to every text and
 * image item page. DrawImageWithBrush edits a copy of the image for a mask or a one-bit pattern
 * and then passes it to DrawImage, while CreatePalette and FlattenAlpha work directly on GDI+
 * bitmaps.
 */
namespace LanriVia
{
    internal partial class BrushedImagePainter : RenderBase
    {
        public override void DrawPolygon(
            System.Drawing.Pen pen, 
            System.Drawing.PointF[] points, 
            float tension, 
            System.Drawing.Drawing2D.FillMode fillMode)
        {
        }

        public void DrawCurve(
            System.Drawing.Pen pen, 
            System.Drawing.PointF[] points, 
            int offset, 
            int numberOfSegments, 
            float tension)
        {
        }

        /// <summary>
        /// Strokes the outline with pen. A true IsPenVisible result, or a stroke context whose item
        /// alignment is empty, ends the call before the queue is flushed.
        /// </summary>
        public override void DrawRectangle(
            System.Drawing.Pen pen, 
            System.Drawing.RectangleF rect)
        {
            if (pen == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }
            if (PdfContentBuilder.IsPenVisible(this, pen))
            {
                return;
            }
            RenderContext context = PdfContentBuilder.CreateStroke(this, pen);
            if (context != null && context.GetItemAlignment() != null && context.GetItemAlignment().GetItemCount() == 0)
            {
                return;
            }
            this.ProcessDrawQueue();
            this.RenderRectangle(rect, context);
        }

        /// <summary>
        /// The image is placed at destRect's location and size, and every page receives the same
        /// painter bounds from GetBounds.
        /// </summary>
        public override void DrawImage(
            System.Drawing.Image image, 
            System.Drawing.RectangleF destRect, 
            System.Drawing.RectangleF srcRect, 
            System.Drawing.GraphicsUnit srcUnit)
        {
            if (image == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }
            RenderContext context = PdfContentBuilder.BeginContent(this);
            this.ProcessDrawQueue();
            if (!this.UseFallbackRenderer)
            {
                this.Renderer().DrawImage(destRect.Location, image, destRect.Size, 0f, 0f, context, this.GetBounds());
            }
            else if (this.Segments != null && this.Segments.Length != 0)
            {
                TextFragment[] segments = this.Segments;
                for (int i = 0; i < segments.Length; i++)
                {
                    segments[i].Page.DrawImage(destRect.Location, image, destRect.Size, 0f, 0f, context, this.GetBounds());
                }
            }
            if (this.textItems != null)
            {
                TableCell[] cells = this.textItems;
                for (int i = 0; i < cells.Length; i++)
                {
                    cells[i].Page.DrawImage(destRect.Location, image, destRect.Size, 0f, 0f, context, this.GetBounds());
                }
            }
            if (this.imageItems != null)
            {
                TableColumn[] columns = this.imageItems;
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i].Page.DrawImage(destRect.Location, image, destRect.Size, 0f, 0f, context, this.GetBounds());
                }
            }
        }

        /// <summary>
        /// Draws an image into the area given by three corners, points[0] top-left, points[1]
        /// top-right and points[2] bottom-left, reduced to an axis-aligned rectangle.
        /// </summary>
        public override void DrawImageOnQuad(
            System.Drawing.Image image, 
            System.Drawing.PointF[] points, 
            System.Drawing.RectangleF srcRect, 
            System.Drawing.GraphicsUnit srcUnit)
        {
            if (image == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            // More than three points are rejected, and the indexing below needs at least three.
            if (points.Length > 3)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            // Example: (10,20), (110,20) and (10,70) give a rectangle at (10,20) of size 100 by
            // 50; a different points[2].X only moves the left edge to the smaller of the two X
            // values.
            float left = System.Math.Min(points[0].X, points[2].X);
            float top = points[0].Y;
            float width = points[1].X - points[0].X;
            float height = points[2].Y - points[0].Y;
            System.Drawing.RectangleF destRect = new System.Drawing.RectangleF(left, top, width, height);
            RenderContext context = PdfContentBuilder.BeginContent(this);
            this.ProcessDrawQueue();
            if (!this.UseFallbackRenderer)
            {
                this.Renderer().DrawImage(destRect.Location, image, destRect.Size, 0f, 0f, context, this.GetBounds());
            }
            else if (this.Segments != null && this.Segments.Length != 0)
            {
                TextFragment[] segments = this.Segments;
                for (int i = 0; i < segments.Length; i++)
                {
                    segments[i].Page.DrawImage(destRect.Location, image, destRect.Size, 0f, 0f, context, this.GetBounds());
                }
            }
            if (this.textItems != null)
            {
                TableCell[] cells = this.textItems;
                for (int i = 0; i < cells.Length; i++)
                {
                    cells[i].Page.DrawImage(destRect.Location, image, destRect.Size, 0f, 0f, context, this.GetBounds());
                }
            }
            if (this.imageItems != null)
            {
                TableColumn[] columns = this.imageItems;
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i].Page.DrawImage(destRect.Location, image, destRect.Size, 0f, 0f, context, this.GetBounds());
                }
            }
        }

        /// <summary>
        /// Passes colorCount in the raster-operation slot with masking off, so of the two pixel
        /// edits only the one-bit solid-brush recolouring can apply.
        /// </summary>
        public void FillImage(
            System.Drawing.Image image, 
            System.Drawing.Brush brush, 
            System.Drawing.RectangleF destRect, 
            System.Drawing.RectangleF srcRect, 
            uint colorCount)
        {
            this.DrawImageWithBrush(image, brush, destRect, srcRect, colorCount, false, null, false);
        }

        public override void DrawImageWithBrush(
            System.Drawing.Image image,
            System.Drawing.Brush brush,
            System.Drawing.RectangleF destRect,
            System.Drawing.RectangleF srcRect,
            uint rasterOperation,
            bool masked,
            System.Drawing.Bitmap mask,
            bool flipMask)
        {
            if (image == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }
            // Pixel edits go to this new Bitmap, so the caller's image is left as it was.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image);
            if (masked && mask != null)
            {
                // a set mask bit keeps the source pixel, a clear one leaves the page as it is
                int width = System.Math.Min(bitmap.Width, mask.Width);
                // Only the overlap of image and mask is masked, and image pixels outside it are
                // kept.
                int height = System.Math.Min(bitmap.Height, mask.Height);
                for (int y = 0; y < height; y++)
                {
                    // With flipMask the mask is read bottom-up; for a mask 4 rows high, image row
                    // 0 uses mask row 3.
                    int maskRow = flipMask ? mask.Height - 1 - y : y;
                    for (int x = 0; x < width; x++)
                    {
                        // A mask pixel counts as set when its HSL brightness is above 0.5, so a
                        // gray of 128 (brightness about 0.502) is set and 127 (about 0.498) is
                        // not.
                        bool set = mask.GetPixel(x, maskRow).GetBrightness() > 0.5f;
                        if (!set)
                        {
                            bitmap.SetPixel(x, y, System.Drawing.Color.Transparent);
                        }
                    }
                }
            }
            else if (image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed && brush is System.Drawing.SolidBrush)
            {
                // a monochrome pattern takes the brush colour for its set bits
                System.Drawing.Color color = ((System.Drawing.SolidBrush)brush).Color;
                for (int y = 0; y < bitmap.Height; y++)
                {
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        // Pixels brighter than 0.5 take the brush colour, and darker pixels keep
                        // their own colour.
                        if (bitmap.GetPixel(x, y).GetBrightness() > 0.5f)
                        {
                            bitmap.SetPixel(x, y, color);
                        }
                    }
                }
            }
            // The edited copy is drawn into destRect in pixel units.
            this.DrawImage(bitmap, destRect, srcRect, System.Drawing.GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Returns an empty palette sized for colorCount: up to 2 colours gives the 1-bit palette,
        /// 3 to 16 the 4-bit one, and more than 16 the 8-bit one, for example 256 for the grayscale
        /// mask.
        /// </summary>
        System.Drawing.Imaging.ColorPalette CreatePalette(uint colorCount)
        {
            System.Drawing.Imaging.PixelFormat format = System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
            if (colorCount > 2)
            {
                format = System.Drawing.Imaging.PixelFormat.Format4bppIndexed;
            }
            if (colorCount > 16)
            {
                format = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
            }
            // ColorPalette has no public constructor, so the palette is taken from a temporary 1x1
            // bitmap of that format, which is then disposed.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1, format);
            System.Drawing.Imaging.ColorPalette palette = bitmap.Palette;
            bitmap.Dispose();
            return palette;
        }

        /// <summary>
        /// Rewrites the pixels in place to straight colour: premultiplied semi-transparent pixels
        /// are divided back by alpha and fully transparent ones become white, while alpha bytes
        /// stay unchanged.
        /// </summary>
        void FlattenAlpha(
            System.Drawing.Image image)
        {
            System.Drawing.Bitmap bitmap = image as System.Drawing.Bitmap;
            int width = image.Width;
            int height = image.Height;
            // The bitmap is locked ReadWrite in the image's own format. The offsets assume 4 bytes
            // per pixel with alpha at byte 3, so the image must be a Bitmap in a 32-bit format.
            System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, image.PixelFormat);
            System.IntPtr scan0 = data.Scan0;
            int stride = data.Stride;
            for (int row = 0; row < height; row++)
            {
                int rowOffset = stride * row;
                for (int column = 0; column < data.Width; column++)
                {
                    int offset = rowOffset + column * 4;
                    byte alpha = System.Runtime.InteropServices.Marshal.ReadByte(scan0, offset + 3);
                    // Un-premultiplying runs only for Format32bppPArgb; for example, red 100 at
                    // alpha 200 becomes 100*255/200 = 127 after integer division.
                    if (alpha > 0 && alpha < 255 && image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppPArgb)
                    {
                        byte blue = System.Runtime.InteropServices.Marshal.ReadByte(scan0, offset);
                        byte green = System.Runtime.InteropServices.Marshal.ReadByte(scan0, offset + 1);
                        byte red = System.Runtime.InteropServices.Marshal.ReadByte(scan0, offset + 2);
                        System.Runtime.InteropServices.Marshal.WriteByte(scan0, offset, (byte)(blue * 255 / alpha));
                        System.Runtime.InteropServices.Marshal.WriteByte(scan0, offset + 1, (byte)(green * 255 / alpha));
                        System.Runtime.InteropServices.Marshal.WriteByte(scan0, offset + 2, (byte)(red * 255 / alpha));
                    }
                    else if (alpha == 0)
                    {
                        // Transparent pixels carry no colour, so their blue, green and red bytes
                        // are set to 255.
                        System.Runtime.InteropServices.Marshal.WriteByte(scan0, offset, (byte)255);
                        System.Runtime.InteropServices.Marshal.WriteByte(scan0, offset + 1, (byte)255);
                        System.Runtime.InteropServices.Marshal.WriteByte(scan0, offset + 2, (byte)255);
                    }
                }
            }
            bitmap.UnlockBits(data);
        }
    }
}
