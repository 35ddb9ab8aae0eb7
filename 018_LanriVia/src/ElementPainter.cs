using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace LanriVia
{
	internal partial class ElementPainter : IDrawable
	{
		private bool containerEnded;

		
		private bool hasStartDecoration;

		
		private LayoutSegment[] leadSegments;

		
		private PageBox[] fallbackRuns;

		
		private PageFrame[] endCaps;

		/// <summary>
		/// Paints the image in the destination rectangle.
		/// </summary>
		public void DrawImage(Image image, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit)
		{
			DrawContext state;
			
			if (image == null)
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 7));
			
			state = PdfPaintWriter.CreateDrawing(this);
			
			DrawElements();
			
			if (hasStartDecoration)
			{
				if (leadSegments != null && leadSegments.Length > 0)
				{
					foreach (LayoutSegment vectorEffect in leadSegments)
					{
						vectorEffect.Element().Paint(destRect.Location, image, destRect.Size, state, CreateBitmapEffectsImages());
					}
				}
			}
			else
			{
				GetDefaultElement().Paint(destRect.Location, image, destRect.Size, state, CreateBitmapEffectsImages());
			}

			if (fallbackRuns != null)
			{
				foreach (PageBox rasterEffect in fallbackRuns)
				{
					rasterEffect.CurrentPage().Paint(destRect.Location, image, destRect.Size, state, CreateBitmapEffectsImages());
				}
			}

			if (endCaps != null)
			{
				foreach (PageFrame bitmapEffect in endCaps)
				{
					bitmapEffect.CurrentPage().Paint(destRect.Location, image, destRect.Size, state, CreateBitmapEffectsImages());
				}
			}
		}

		/// <summary>
		/// Paints the image in a parallelogram given by three points.
		/// </summary>
		public void DrawImagePolygon(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit)
		{
		    DrawContext state;
		    RectangleF bbox;
			
		    if (image == null)
		        throw new Exception("Drawing a parallelogram and applying bitmap effects is not supported.");
			
		    if (destPoints.Length > 3)
		    {
		        throw new Exception("Drawing a parallelogram and applying bitmap effects is not supported.");
		    }
			
		    float left = Math.Min(destPoints[0].X, destPoints[2].X);
		    float top = destPoints[0].Y;
		    float width = destPoints[1].X - destPoints[0].X;
		    float height = destPoints[2].Y - destPoints[0].Y;
			
		    bbox = new RectangleF(left, top, width, height);
			
		    state = PdfPaintWriter.CreateDrawing(this);
			
		    DrawElements();
			
		    if (hasStartDecoration)
		    {
		        if (leadSegments != null && leadSegments.Length > 0)
		        {
		            foreach (LayoutSegment vectorEffect in leadSegments)
		            {
		                vectorEffect.Element().Paint(bbox.Location, image, bbox.Size, state, CreateBitmapEffectsImages());
		            }
		        }
		    }
		    else
		    {
		        GetDefaultElement().Paint(bbox.Location, image, bbox.Size, state, CreateBitmapEffectsImages());
		    }

		    if (fallbackRuns != null)
		    {
		        foreach (PageBox rasterEffect in fallbackRuns)
		        {
		            rasterEffect.CurrentPage().Paint(bbox.Location, image, bbox.Size, state, CreateBitmapEffectsImages());
		        }
		    }

		    if (endCaps != null)
		    {
		        foreach (PageFrame bitmapEffect in endCaps)
		        {
		            bitmapEffect.CurrentPage().Paint(bbox.Location, image, bbox.Size, state, CreateBitmapEffectsImages());
		        }
		    }
		}
		
		/// <summary>
		/// Paints the image filled with the given brush.
		/// </summary>
		public void FillImage(Image srcImage, Brush brush, RectangleF destRect, RectangleF srcRect, uint unitsSrc)
		{
		    this.DrawElement(srcImage, brush, destRect, srcRect, unitsSrc, false, null, false);
		}

		private ColorPalette CreateGrayPalette(uint depth)
		{
		    PixelFormat format;
		    if (depth <= 2)
		        format = PixelFormat.Format1bppIndexed;
		    else if (depth <= 16)
		        format = PixelFormat.Format4bppIndexed;
		    else
		        format = PixelFormat.Format8bppIndexed;

		    Bitmap b = new Bitmap(1, 1, format);
		    ColorPalette ret = b.Palette;
		    b.Dispose();

		    return ret;
		}


	    private void UnpremultiplyAlpha(Image srcImage)
	    {
	        Bitmap bmpSrc = srcImage as Bitmap;
	        int width = srcImage.Width;
	        int height = srcImage.Height;

	        BitmapData srcData = bmpSrc.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, srcImage.PixelFormat);
	        IntPtr srcScan0 = srcData.Scan0;
	        int srcStride = srcData.Stride;

	        int offset = 0;

	        for (int y = 0; y < height; y++)
	        {
	            offset = srcStride * y;
	            for (int x = 0; x < width; x++)
	            {
	                byte alpha = System.Runtime.InteropServices.Marshal.ReadByte(srcScan0, offset + x * 4 + 3);
	                if (alpha > 0 && alpha < 255)
	                {
	                    byte R = System.Runtime.InteropServices.Marshal.ReadByte(srcScan0, offset + x * 4);
	                    byte G = System.Runtime.InteropServices.Marshal.ReadByte(srcScan0, offset + x * 4 + 1);
	                    byte B = System.Runtime.InteropServices.Marshal.ReadByte(srcScan0, offset + x * 4 + 2);

	                    System.Runtime.InteropServices.Marshal.WriteByte(srcScan0, offset + x * 4, (byte)((R * 255) / alpha));
	                    System.Runtime.InteropServices.Marshal.WriteByte(srcScan0, offset + x * 4 + 1, (byte)((G * 255) / alpha));
	                    System.Runtime.InteropServices.Marshal.WriteByte(srcScan0, offset + x * 4 + 2, (byte)((B * 255) / alpha));
	                }
	                else if (alpha == 0)
	                {
	                    System.Runtime.InteropServices.Marshal.WriteByte(srcScan0, offset + x * 4, 255);
	                    System.Runtime.InteropServices.Marshal.WriteByte(srcScan0, offset + x * 4 + 1, 255);
	                    System.Runtime.InteropServices.Marshal.WriteByte(srcScan0, offset + x * 4 + 2, 255);
	                }
	            }
	        }

	        bmpSrc.UnlockBits(srcData);
	    }

	    private Bitmap ConvertToIndexed8(Image srcImage)
	    {
	        Bitmap bmpSrc = srcImage as Bitmap;
	        int width = srcImage.Width;
	        int height = srcImage.Height;

	        Bitmap bmpSingleChannel = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
	        ColorPalette palette = CreateGrayPalette(256);
	        uint index = 0;
	        for (int i = 0; i < 256; i++)
	        {
	            palette.Entries[index] = Color.FromArgb(255, (int)index, (int)index, (int)index);
	            index++;
	        }

	        bmpSingleChannel.Palette = palette;

	        BitmapData srcData = bmpSrc.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, srcImage.PixelFormat);
	        BitmapData destData = bmpSingleChannel.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, bmpSingleChannel.PixelFormat);

	        IntPtr destScan0 = destData.Scan0;
	        IntPtr srcScan0 = srcData.Scan0;
	        int srcStride = srcData.Stride;
	        int destStride = destData.Stride;

	        int offset = 0, destOffset = 0;
	        int destRow = 0;
	        int pixelCount = 0;
	        bool isPixelTransparent = false;

	        for (int y = 0; y < height; y++)
	        {
	            offset = srcStride * y;
	            for (int x = 0; x < width; x++)
	            {
	                byte alpha = System.Runtime.InteropServices.Marshal.ReadByte(srcScan0, offset + x * 4 + 3);

	                if (alpha > 0 && alpha < 255)
	                {
	                    byte R = System.Runtime.InteropServices.Marshal.ReadByte(srcScan0, offset + x * 4);
	                    byte G = System.Runtime.InteropServices.Marshal.ReadByte(srcScan0, offset + x * 4 + 1);
	                    byte B = System.Runtime.InteropServices.Marshal.ReadByte(srcScan0, offset + x * 4 + 2);
	                    
	                    System.Runtime.InteropServices.Marshal.WriteByte(srcScan0, offset + x * 4, (byte)((R * 255) / alpha));
	                    System.Runtime.InteropServices.Marshal.WriteByte(srcScan0, offset + x * 4 + 1, (byte)((G * 255) / alpha));
	                    System.Runtime.InteropServices.Marshal.WriteByte(srcScan0, offset + x * 4 + 2, (byte)((B * 255) / alpha));
	                }
	                else if (alpha == 0)
	                {
	                    System.Runtime.InteropServices.Marshal.WriteByte(srcScan0, offset + x * 4, 255);
	                    System.Runtime.InteropServices.Marshal.WriteByte(srcScan0, offset + x * 4 + 1, 255);
	                    System.Runtime.InteropServices.Marshal.WriteByte(srcScan0, offset + x * 4 + 2, 255);
	                }

	                if (alpha < 255)
	                    isPixelTransparent = true;

	                System.Runtime.InteropServices.Marshal.WriteByte(destScan0, destOffset, alpha);
	                destOffset++;
	                pixelCount++;

	                if (pixelCount % destData.Width == 0)
	                {
	                    destRow++;
	                    destOffset = destRow * destStride;
	                }
	            }
	        }

	        bmpSingleChannel.UnlockBits(destData);
	        bmpSrc.UnlockBits(srcData);

	        if (!isPixelTransparent)
	        {
	            bmpSingleChannel.Dispose();
	            return null;
	        }

	        return bmpSingleChannel;
	    }
	}
}
