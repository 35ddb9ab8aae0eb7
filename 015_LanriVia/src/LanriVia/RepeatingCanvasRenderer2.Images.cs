/*
 * Draws images and rectangle outlines onto PDF pages for a renderer that can also send output to
 * several sets of extra target pages. Both image methods flush pending path segments first, then
 * draw the image once on this renderer's own page or once on each header region's page. After that
 * they draw it again on every curve segment's page and every image layer's page. Two private
 * bitmap helpers pick an indexed palette by colour count and reverse alpha premultiplication in
 * place.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer2 : CanvasRendererBase
	{
		private bool containerClosed;
		private bool isVisible;
		/// <summary>
		/// Used only when isVisible is true: images then go to each region's page instead of this
		/// renderer's own page.
		/// </summary>
		private ClipRegion[] headerElements;
		/// <summary>
		/// Each curve segment and each image layer gets its own copy of every drawn image, whatever
		/// isVisible holds.
		/// </summary>
		private BandRun[] curveSegments;
		private DecorationRun[] imageLayers;
		private bool isDirty;

		public void DrawPolyline(Pen pen, PointF[] points, int offset, int count, float tension)
		{
		}

		/// <summary>
		/// Throws on a null pen, and returns without drawing for an invisible pen or a zero-width
		/// stroke.
		/// </summary>
		public void DrawRectangleBorder(Pen pen, RectangleF rectangle)
		{
			if (pen == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("裔祷쬽곤痆镮贮笨棼Ř鬟湶䵑ꨫ慊ᇒ啗䗧ꌞ⣯㻓휱䯽鬯ة舯髵ꪚ哾⚎㛓휷셝䜋Ἕ剶䢰沰阕䯝紦闻ْ熖豻昳党ꛥ䞆", 14));
			}
			if (CanvasHelper.IsPenInvisible(this, pen))
			{
				return;
			}
			RenderContext context = CanvasHelper.CreatePenContext(this, pen);
			// A null context or null stroke does not stop drawing; only a stroke whose width is
			// exactly zero does.
			if (context != null && context.GetStroke() != null && context.GetStroke().GetWidth() == 0)
			{
				return;
			}
			this.RenderPathSegments();
			this.ApplyToRectangle(rectangle, context);
		}

		/// <summary>
		/// The source rectangle and unit are ignored: the whole image is scaled into the
		/// destination rectangle.
		/// </summary>
		public void DrawImageTiles(Image image, RectangleF destination, RectangleF source, GraphicsUnit unit)
		{
			if (image == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("裔祷쬑곿症镙贬笥棴", 12));
			}
			RenderContext context = CanvasHelper.CreateContext(this);
			this.RenderPathSegments();
			if (!this.isVisible)
			{
				this.Page().DrawImage(destination.Location, image, destination.Size, context, this.CurrentBounds());
			}
			else if (this.headerElements != null && this.headerElements.Length != 0)
			{
				foreach (ClipRegion element in this.headerElements)
				{
					element.Page().DrawImage(destination.Location, image, destination.Size, context, this.CurrentBounds());
				}
			}
			if (this.curveSegments != null)
			{
				foreach (BandRun segment in this.curveSegments)
				{
					segment.Page().DrawImage(destination.Location, image, destination.Size, context, this.CurrentBounds());
				}
			}
			if (this.imageLayers != null)
			{
				foreach (DecorationRun layer in this.imageLayers)
				{
					layer.Page().DrawImage(destination.Location, image, destination.Size, context, this.CurrentBounds());
				}
			}
		}

		public void DrawImageClipped(Image image, PointF[] points, RectangleF source, GraphicsUnit unit)
		{
			if (image == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("裔祷쬑곿症镙贬笥棴", 11));
			}
			// Indices 0, 1 and 2 are read below as the upper-left, upper-right and lower-left
			// corners.
			if (points.Length > 3)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("裔祷쬑곿症镙贬笥棴", 11));
			}
			// For points (10,20), (110,20) and (10,70) this gives x 10, y 20, width 100 and height
			// 50.
			RectangleF rectangleF = new RectangleF(Math.Min(points[0].X, points[2].X), points[0].Y, points[1].X - points[0].X, points[2].Y - points[0].Y);
			RenderContext context = CanvasHelper.CreateContext(this);
			this.RenderPathSegments();
			if (!this.isVisible)
			{
				this.Page().DrawImage(rectangleF.Location, image, rectangleF.Size, context, this.CurrentBounds());
			}
			else if (this.headerElements != null && this.headerElements.Length != 0)
			{
				foreach (ClipRegion element in this.headerElements)
				{
					element.Page().DrawImage(rectangleF.Location, image, rectangleF.Size, context, this.CurrentBounds());
				}
			}
			if (this.curveSegments != null)
			{
				foreach (BandRun segment in this.curveSegments)
				{
					segment.Page().DrawImage(rectangleF.Location, image, rectangleF.Size, context, this.CurrentBounds());
				}
			}
			if (this.imageLayers != null)
			{
				foreach (DecorationRun layer in this.imageLayers)
				{
					layer.Page().DrawImage(rectangleF.Location, image, rectangleF.Size, context, this.CurrentBounds());
				}
			}
		}

		public void DrawBrushedImage(Image image, Brush brush, RectangleF destination, RectangleF source, uint color)
		{
			this.DrawImageTile(image, brush, destination, source, color, false, null, false);
		}

		/// <summary>
		/// Two or fewer colours give a 1bpp palette, 3 to 16 give 4bpp, and more than 16 give 8bpp;
		/// for example, 10 colours select 4bpp.
		/// </summary>
		private ColorPalette CreatePalette(uint colorCount)
		{
			PixelFormat pixelFormat = PixelFormat.Format1bppIndexed;
			if (colorCount > 2u)
			{
				pixelFormat = PixelFormat.Format4bppIndexed;
			}
			if (colorCount > 16u)
			{
				pixelFormat = PixelFormat.Format8bppIndexed;
			}
			Bitmap bitmap = new Bitmap(1, 1, pixelFormat);
			// The palette is read before the temporary 1x1 bitmap is disposed.
			ColorPalette result = bitmap.Palette;
			bitmap.Dispose();
			return result;
		}

		/// <summary>
		/// Treats every pixel as 4 bytes in blue, green, red, alpha order, so the image must be a
		/// 32-bit Bitmap.
		/// </summary>
		private void NormalizeAlphaPixels(Image image)
		{
			Bitmap bitmap = image as Bitmap;
			int width = image.Width;
			int height = image.Height;
			BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, image.PixelFormat);
			IntPtr scan0 = bitmapData.Scan0;
			int stride = bitmapData.Stride;
			for (int row = 0; row < height; row++)
			{
				// Rows advance by the stride, not by width times 4, because the locked data may
				// pad each row.
				int rowOffset = stride * row;
				for (int column = 0; column < bitmapData.Width; column++)
				{
					int offset = rowOffset + column * 4;
					byte alpha = Marshal.ReadByte(scan0, offset + 3);
					if (alpha > 0 && alpha < 255)
					{
						byte blue = Marshal.ReadByte(scan0, offset);
						byte green = Marshal.ReadByte(scan0, offset + 1);
						byte red = Marshal.ReadByte(scan0, offset + 2);
						// This divides out partial alpha: blue 64 with alpha 128 becomes 64 * 255
						// / 128 = 127.
						Marshal.WriteByte(scan0, offset, (byte)(blue * 255 / alpha));
						Marshal.WriteByte(scan0, offset + 1, (byte)(green * 255 / alpha));
						Marshal.WriteByte(scan0, offset + 2, (byte)(red * 255 / alpha));
					}
					else if (alpha == 0)
					{
						// Fully transparent pixels turn white, and opaque pixels are left
						// unchanged.
						Marshal.WriteByte(scan0, offset, 255);
						Marshal.WriteByte(scan0, offset + 1, 255);
						Marshal.WriteByte(scan0, offset + 2, 255);
					}
				}
			}
			// Unlocking writes the changed bytes back into the bitmap.
			bitmap.UnlockBits(bitmapData);
		}
	}
}
