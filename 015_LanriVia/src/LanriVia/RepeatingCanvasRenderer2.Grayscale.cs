/*
 * Builds an 8-bit grayscale alpha mask from a 32-bit picture and rewrites the picture's own pixels
 * in place. Each source pixel is read as four bytes in blue, green, red, alpha order. Partly
 * transparent colours are divided by alpha, fully transparent ones become white, and the alpha
 * byte is copied into the mask. Both bitmaps stay locked for the whole pass and are unlocked
 * before returning. The mask is returned only when some pixel had alpha below 255; otherwise it is
 * disposed and null comes back.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer2 : CanvasRendererBase
	{
		private System.Drawing.Bitmap ToIndexedGrayscale(System.Drawing.Image image)
		{
			System.Drawing.Bitmap source = image as System.Drawing.Bitmap;
			int width = image.Width;
			int height = image.Height;
			System.Drawing.Bitmap mask = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
			System.Drawing.Imaging.ColorPalette palette = this.CreatePalette(256u);
			// Entry i is the opaque gray with all three channels equal to i, so a mask byte
			// holding an alpha value shows as that gray level.
			for (uint level = 0u; level < 256u; level++)
			{
				palette.Entries[(int)level] = System.Drawing.Color.FromArgb(255, (int)level, (int)level, (int)level);
			}
			mask.Palette = palette;
			// The picture is locked read-write in its own pixel format, since the colour changes
			// below are written straight back into the caller's picture.
			System.Drawing.Imaging.BitmapData sourceData = source.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, image.PixelFormat);
			System.Drawing.Imaging.BitmapData maskData = mask.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, mask.PixelFormat);
			IntPtr maskScan = maskData.Scan0;
			IntPtr sourceScan = sourceData.Scan0;
			int sourceStride = sourceData.Stride;
			int maskStride = maskData.Stride;
			int maskOffset = 0;
			int maskRow = 0;
			int pixelCount = 0;
			bool hasTransparency = false;
			for (int row = 0; row < height; row++)
			{
				int rowOffset = sourceStride * row;
				for (int column = 0; column < sourceData.Width; column++)
				{
					int pixelOffset = rowOffset + column * 4;
					byte alpha = System.Runtime.InteropServices.Marshal.ReadByte(sourceScan, pixelOffset + 3);
					if (alpha > 0 && alpha < 255)
					{
						byte blue = System.Runtime.InteropServices.Marshal.ReadByte(sourceScan, pixelOffset);
						byte green = System.Runtime.InteropServices.Marshal.ReadByte(sourceScan, pixelOffset + 1);
						byte red = System.Runtime.InteropServices.Marshal.ReadByte(sourceScan, pixelOffset + 2);
						// Integer division truncates: blue 64 at alpha 128 gives 64*255/128 = 127.
						System.Runtime.InteropServices.Marshal.WriteByte(sourceScan, pixelOffset, (byte)(blue * 255 / alpha));
						System.Runtime.InteropServices.Marshal.WriteByte(sourceScan, pixelOffset + 1, (byte)(green * 255 / alpha));
						System.Runtime.InteropServices.Marshal.WriteByte(sourceScan, pixelOffset + 2, (byte)(red * 255 / alpha));
					}
					else if (alpha == 0)
					{
						System.Runtime.InteropServices.Marshal.WriteByte(sourceScan, pixelOffset, (byte)255);
						System.Runtime.InteropServices.Marshal.WriteByte(sourceScan, pixelOffset + 1, (byte)255);
						System.Runtime.InteropServices.Marshal.WriteByte(sourceScan, pixelOffset + 2, (byte)255);
					}
					if (alpha < 255)
					{
						hasTransparency = true;
					}
					System.Runtime.InteropServices.Marshal.WriteByte(maskScan, maskOffset, alpha);
					maskOffset++;
					pixelCount++;
					// Mask rows are padded out to their stride, so after each full row the offset
					// jumps to the next row's start; with width 5 and stride 8, the sixth pixel is
					// written at offset 8.
					if (pixelCount % maskData.Width == 0)
					{
						maskRow++;
						maskOffset = maskRow * maskStride;
					}
				}
			}
			mask.UnlockBits(maskData);
			source.UnlockBits(sourceData);
			if (hasTransparency)
			{
				return mask;
			}
			mask.Dispose();
			return null;
		}
	}
}
