/*
 * Copies the alpha channel of a 32-bit image into an 8bpp indexed bitmap with a grayscale palette,
 * so each mask byte equals the source pixel's alpha. The source bitmap is rewritten in place:
 * premultiplied colors are divided back out, and fully transparent pixels turn white. The mask is
 * returned only when some pixel is not fully opaque; otherwise the result is null.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace LanriVia
{
    internal partial class PathRenderer : PageElementBase
    {
        private Bitmap ConvertToIndexed8bpp(Image image)
        {
            Bitmap bitmap = image as Bitmap;
            int width = image.Width;
            int height = image.Height;
            Bitmap bitmap2 = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            ColorPalette palette = this.CreatePalette(256u);
            // Palette entry i is the gray (i, i, i), so an alpha byte written as an index shows as
            // that gray level.
            for (uint index = 0; index < 256u; index++)
            {
                palette.Entries[(int)index] = Color.FromArgb(255, (int)index, (int)index, (int)index);
            }

            bitmap2.Palette = palette;
            // The source is locked for writing because its color bytes are changed below.
            BitmapData sourceData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, image.PixelFormat);
            BitmapData maskData = bitmap2.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, bitmap2.PixelFormat);
            IntPtr maskScan = maskData.Scan0;
            IntPtr sourceScan = sourceData.Scan0;
            int sourceStride = sourceData.Stride;
            int maskStride = maskData.Stride;
            int maskOffset = 0;
            int maskRow = 0;
            int written = 0;
            bool hasTransparency = false;

            for (int row = 0; row < height; row++)
            {
                int rowOffset = sourceStride * row;
                for (int column = 0; column < sourceData.Width; column++)
                {
                    // Each source pixel is read as four bytes in blue, green, red, alpha order.
                    int pixel = rowOffset + column * 4;
                    byte alpha = Marshal.ReadByte(sourceScan, pixel + 3);
                    if (alpha > 0 && alpha < 255 && image.PixelFormat == PixelFormat.Format32bppPArgb)
                    {
                        byte blue = Marshal.ReadByte(sourceScan, pixel);
                        byte green = Marshal.ReadByte(sourceScan, pixel + 1);
                        byte red = Marshal.ReadByte(sourceScan, pixel + 2);
                        // Undoes premultiplication: with alpha 128 and stored blue 64, blue
                        // becomes 64 * 255 / 128 = 127.
                        Marshal.WriteByte(sourceScan, pixel, (byte)(blue * 255 / alpha));
                        Marshal.WriteByte(sourceScan, pixel + 1, (byte)(green * 255 / alpha));
                        Marshal.WriteByte(sourceScan, pixel + 2, (byte)(red * 255 / alpha));
                    }
                    else if (alpha == 0)
                    {
                        // Fully transparent pixels get white color bytes, and their alpha stays 0.
                        Marshal.WriteByte(sourceScan, pixel, 0xff);
                        Marshal.WriteByte(sourceScan, pixel + 1, 0xff);
                        Marshal.WriteByte(sourceScan, pixel + 2, 0xff);
                    }

                    if (alpha < 255)
                    {
                        hasTransparency = true;
                    }

                    Marshal.WriteByte(maskScan, maskOffset, alpha);
                    maskOffset++;
                    written++;
                    // After each full mask row of writes, the offset jumps by the stride to the
                    // next row start, skipping row padding.
                    if (written % maskData.Width == 0)
                    {
                        maskRow++;
                        maskOffset = maskRow * maskStride;
                    }
                }
            }

            bitmap2.UnlockBits(maskData);
            bitmap.UnlockBits(sourceData);

            if (hasTransparency)
            {
                return bitmap2;
            }

            // A fully opaque image needs no mask, so the mask bitmap is released and the caller
            // gets null.
            bitmap2.Dispose();
            return null;
        }
    }
}
