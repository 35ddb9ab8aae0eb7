/*
 * Builds an 8-bit indexed grayscale mask from a 32-bit image's alpha channel, where each pixel's
 * alpha byte becomes its palette index, so opaque pixels show white and transparent ones black.
 * The source bitmap is changed in place while it is locked: partly transparent premultiplied
 * pixels are un-premultiplied, and fully transparent pixels get white color bytes. A null result
 * means every pixel was fully opaque.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace LanriVia
{
	internal partial class BrushedImagePainter : RenderBase
	{
		private Bitmap ConvertToIndexedGrayscale(Image image)
		{
			Bitmap bitmap = image as Bitmap;
			int width = image.Width;
			int height = image.Height;
			Bitmap bitmap2 = new Bitmap(width, height, PixelFormat.Format8bppIndexed);

			ColorPalette colorPalette = CreatePalette(256u);

			// Index n maps to opaque gray (n, n, n), so an index read back from the mask equals
			// the alpha value.
			for (uint num = 0u; num < 256u; num++)
			{
				colorPalette.Entries[(int)num] = Color.FromArgb(255, (int)num, (int)num, (int)num);
			}

			bitmap2.Palette = colorPalette;
			BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, image.PixelFormat);
			BitmapData bitmapData2 = bitmap2.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, bitmap2.PixelFormat);
			IntPtr intPtr3 = bitmapData2.Scan0;
			IntPtr intPtr = bitmapData.Scan0;
			int num63 = bitmapData.Stride;
			int num65 = bitmapData2.Stride;
			int num66 = 0;
			int num62 = 0;
			int num64 = 0;
			bool flag = false;

			for (int b3 = 0; b3 < height; b3++)
			{
				int rowOffset = num63 * b3;
				for (int b5 = 0; b5 < bitmapData.Width; b5++)
				{
					// Offset 3 of each 4-byte pixel is the alpha byte in the BGRA memory order
					// this loop assumes.
					byte b = Marshal.ReadByte(intPtr, rowOffset + b5 * 4 + 3);
					if (b > 0 && b < byte.MaxValue && image.PixelFormat == PixelFormat.Format32bppPArgb)
					{
						byte b4 = Marshal.ReadByte(intPtr, rowOffset + b5 * 4);
						byte b6 = Marshal.ReadByte(intPtr, rowOffset + b5 * 4 + 1);
						byte b7 = Marshal.ReadByte(intPtr, rowOffset + b5 * 4 + 2);
						// Undoes premultiplication, e.g. blue 64 at alpha 128 becomes 64*255/128 =
						// 127. Alpha 0 and 255 never reach this branch, so there is no division by
						// zero.
						Marshal.WriteByte(intPtr, rowOffset + b5 * 4, (byte)(b4 * 255 / b));
						Marshal.WriteByte(intPtr, rowOffset + b5 * 4 + 1, (byte)(b6 * 255 / b));
						Marshal.WriteByte(intPtr, rowOffset + b5 * 4 + 2, (byte)(b7 * 255 / b));
					}
					else if (b == 0)
					{
						Marshal.WriteByte(intPtr, rowOffset + b5 * 4, byte.MaxValue);
						Marshal.WriteByte(intPtr, rowOffset + b5 * 4 + 1, byte.MaxValue);
						Marshal.WriteByte(intPtr, rowOffset + b5 * 4 + 2, byte.MaxValue);
					}

					if (b < byte.MaxValue)
					{
						flag = true;
					}

					Marshal.WriteByte(intPtr3, num66, b);
					num66++;
					num64++;
					// Destination rows may be padded, so after each full row of Width pixels the
					// write offset jumps to the next stride start, e.g. width 5 with stride 8
					// gives offset 8, not 5.
					if (num64 % bitmapData2.Width == 0)
					{
						num62++;
						num66 = num62 * num65;
					}
				}
			}

			bitmap2.UnlockBits(bitmapData2);
			bitmap.UnlockBits(bitmapData);

			// The mask is kept only if some pixel was not fully opaque; otherwise the unused
			// bitmap is disposed.
			if (flag)
			{
				return bitmap2;
			}

			bitmap2.Dispose();
			return null;
		}
	}
}
