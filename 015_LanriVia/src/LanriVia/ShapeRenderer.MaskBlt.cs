#region Imports

using System;


using System.Drawing.Imaging;



#endregion



namespace LanriVia {
	#region ShapeRenderer

	internal partial class ShapeRenderer: RendererBase {

		#region Private Methods



		private void RenderPage(IntPtr recordPtr)

		{

			bool hasMask = false;

			System.Type recordType = typeof(PageLayoutInfo);

			PageLayoutInfo record = (PageLayoutInfo) this.ᜃ(recordPtr, recordType);

			int offset = record.ᜋ;

			offset -= 2 * RendererBase.agd;



			IntPtr bitsPtr = new IntPtr(recordPtr.ToInt64() + offset);



			int width = record.ᜍ;

			uint height = record.ᜎ;



			System.Drawing.Bitmap sourceBitmap = null;



			if (width > 0 && height > 0)

			{

				sourceBitmap = this.ᜄ(width, height, recordPtr, bitsPtr, record.ᜊ);

			}



			offset = record.xw;

			offset -= 2 * RendererBase.agd;

			bitsPtr = new IntPtr(recordPtr.ToInt64() + offset);



			recordType = typeof(EmfBitmapRecord);

			EmfBitmapRecord maskHeader = (EmfBitmapRecord) this.ᜃ(bitsPtr, recordType);



			recordType = typeof(PageFooterData);

			PageFooterData maskInfo = (PageFooterData) this.ᜃ(bitsPtr, recordType);



			hasMask = true;

			width = record.xy;

			height = record.xz;



			System.Drawing.Bitmap maskBitmap = null;



			if (width > 0 && height > 0)

			{

				maskBitmap = this.ᜃ(width, height, recordPtr, bitsPtr, record.ᜑ);

			}



			System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(

				record.ᜁ, record.ᜂ, record.ᜃ, record.ᜄ);



			System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(

				record.ᜆ, record.ᜇ, record.ᜃ, record.ᜄ);



			System.Drawing.Rectangle maskRect = new System.Drawing.Rectangle(

				record.ᜏ, record.ᜐ, record.ᜃ, record.ᜄ);



			destRect = System.Drawing.Rectangle.Truncate(

				this.ᜃ((System.Drawing.RectangleF) destRect));

			maskRect = System.Drawing.Rectangle.Truncate(

				this.ᜃ((System.Drawing.RectangleF) maskRect));

			sourceRect = System.Drawing.Rectangle.Truncate(

				this.ᜃ((System.Drawing.RectangleF) sourceRect));



			System.Drawing.Drawing2D.Matrix transform = this.ᜃ(record.ᜈ);



			try

			{

				System.Drawing.Point[] corners = new System.Drawing.Point[] 

					{ new System.Drawing.Point(sourceRect.Left, sourceRect.Top), 

					new System.Drawing.Point(sourceRect.Right, sourceRect.Bottom)};

				transform.TransformPoints(corners);



				sourceRect = new System.Drawing.Rectangle(corners[0].X, corners[0].Y,

					corners[1].X - corners[0].X, corners[1].Y - corners[0].Y);

			}

			catch

			{

			}

			finally

			{

				transform.Dispose();

			}



			if (sourceBitmap == null)

			{

				return;

			}



			System.Drawing.RectangleF bounds = (System.Drawing.RectangleF) destRect;



			if (sourceRect.Left > 0 || sourceRect.Top > 0 

				|| sourceRect.Width < sourceBitmap.Width 

				|| sourceRect.Height < sourceBitmap.Height)

			{

				try

				{

					System.Drawing.Bitmap cropped = this.CopyRegion(sourceBitmap, sourceRect);

					sourceBitmap.Dispose();

					sourceBitmap = cropped;

				}

				catch

				{

				}

			}



			if (maskBitmap != null && (maskRect.Left > 0 || maskRect.Top > 0 

				|| maskRect.Width < maskBitmap.Width 

				|| maskRect.Height < maskBitmap.Height))

			{

				try

				{

					System.Drawing.Bitmap converted = null;



					try

					{

						converted = this.ConvertRegionBits(maskBitmap, maskRect);

					}

					catch

					{

						maskBitmap.Dispose();

						maskBitmap = null;

						throw;

					}



					maskBitmap.Dispose();

					maskBitmap = converted;

				}

				catch

				{

				}

			}



			bool hidden = false;



			if (this.renderContext.ᣍ().ᜁ() > 0)

			{

				hidden = this.renderContext.ᣍ().ᜁ(bounds.X, (this.renderContext

					.ᣏ() + bounds.Y), bounds.Width, bounds.Height);

			}



			if (!hidden)

			{

				if (this.clipEnabled)

				{

					BorderSegment[] borders = this.renderContext.ᣇ().ᜁ(

						(this.renderContext.ᣏ() + destRect.Y),

						this.renderContext.ᣃ().ᜅ, destRect.Height);

					this.ᜃ(borders);

				}



				if (this.renderContext.ᣉ().ᜃ() > 0)

				{

					BackgroundLayer[] layers = this.renderContext.ᣉ().ᜂ(

						this.renderContext.ᣃ().ᜅ,

						bounds.X, (this.renderContext.ᣏ()

						+ bounds.Y), bounds.Width, bounds.Height);

					this.ᜃ(layers);

				}



				if (this.renderContext.ᣋ().ᜃ() > 0)

				{

					Cell[] cells = this.renderContext.ᣋ().ᜂ(

						this.renderContext.ᣃ().ᜅ,

						bounds.X, (this.renderContext.ᣏ()

						+ bounds.Y), bounds.Width, bounds.Height);

					this.ᜃ(cells);

				}



				this.ᜉ().គ(sourceBitmap, this.ᜇ().agk(), 

					(System.Drawing.RectangleF) destRect, 

					(System.Drawing.RectangleF) sourceRect, 

					(uint) record.ᜅ, false, maskBitmap, hasMask);



				if (this.clipEnabled)

				{

					this.ᜃ((BorderSegment[]) null);

				}



				this.ᜃ((BackgroundLayer[]) null);

				this.ᜃ((Cell[]) null);

			}



			sourceBitmap.Dispose();



			if (maskBitmap != null) {

				maskBitmap.Dispose();

			}	

		}



		private System.Drawing.Bitmap CopyRegion( System.Drawing.Bitmap 

			source, System.Drawing.Rectangle region)

		{

			if (region.Left < 0 || region.Top < 0 || region.Right 

				> source.Width || region.Bottom > source.Height) 

			{

				throw new System.Exception(

					DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 9));

			}



			System.Drawing.Bitmap result = new System.Drawing.Bitmap(region.Width,

				region.Height, source.PixelFormat);



			try

			{

				result.SetResolution(source.HorizontalResolution, 

					source.VerticalResolution);

			}

			catch

			{

				result.Dispose();

				throw;

			}



			System.Drawing.Graphics graphics = null;



			try

			{

				graphics = System.Drawing.Graphics.FromImage(

					(System.Drawing.Image) result);



				graphics.DrawImage(source, 0, 0, region, 

					System.Drawing.GraphicsUnit.Pixel);



				return result;

			}

			catch

			{

				result.Dispose();

				throw;

			}

			finally

			{

				if (graphics != null)

				{

					graphics.Dispose();

				}

			}

		}



		private System.Drawing.Bitmap ConvertRegionBits (

			System.Drawing.Bitmap source, System.Drawing.Rectangle region)

		{

			if (source == null)

				throw new System.Exception(

					DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 12));



			if (region.Left < 0 || region.Top < 0 || region.Right 

				> source.Width || region.Bottom > source.Height)

				throw new System.Exception(

					DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 12));



			int bitsPerByte = 8;



			System.Drawing.Imaging.BitmapData sourceData = source.LockBits(

				new System.Drawing.Rectangle(0, 0, 

				source.Width, source.Height), 

				System.Drawing.Imaging.ImageLockMode.ReadWrite, 

				source.PixelFormat);



			long address = sourceData.Scan0.ToInt64();



			if (sourceData.Stride < 0)

			{

				address += sourceData.Stride * (source.Height - 1);

			}



			IntPtr sourcePtr = new IntPtr(address);



			int stride = sourceData.Stride;

			int stride_abs = System.Math.Abs(sourceData.Stride);



			byte[] sourceBits = new byte[source.Height * stride_abs];



			try

			{

				System.Runtime.InteropServices.Marshal.Copy(

					sourcePtr, sourceBits, 0, sourceBits.Length);



			} finally {

				source.UnlockBits(sourceData);

			}



			if (stride < 0)

			{

				byte[] flipped = new byte[sourceBits.Length];

				int row = source.Height - 1;



				for(; row >= 0; row--)

				{

					for (int col = 0; col < stride_abs; col++)

					{

						flipped[(source.Height - row - 1) * 

							stride_abs + col] =

							sourceBits[row * stride_abs + col];

					}

				}



				sourceBits = flipped;

			}



			System.Drawing.Bitmap result = new System.Drawing.Bitmap(region.Width, 

				region.Height, source.PixelFormat);



			try

			{

				result.SetResolution(source.HorizontalResolution, 

					source.VerticalResolution);

			}

			catch

			{

				result.Dispose();

				throw;

			}



			System.Drawing.Imaging.BitmapData resultData = null;



			try

			{

				resultData = result.LockBits(

					new System.Drawing.Rectangle(0, 0, 

					result.Width, result.Height), 

					System.Drawing.Imaging.ImageLockMode.ReadWrite, 

					result.PixelFormat);

			}

			catch

			{

				result.Dispose();

				throw;

			}



			int resultStride = resultData.Stride;

			byte[] resultBits = new byte[result.Height * resultStride];



			try

			{

				System.Runtime.InteropServices.Marshal.Copy(

					resultData.Scan0, resultBits, 0, resultBits.Length);

			}

			catch

			{

				result.Dispose();

				throw;

			}



			for (int y = 0; y < region.Height; y++)

			{

				for (int x = 0; x < region.Width; x++)

				{

					int sourceIndex = ((y + region.Top) * stride_abs

						* bitsPerByte + (x + region.Left)) / bitsPerByte;

					int sourceBit = ((y + region.Top) * stride_abs 

						* bitsPerByte + (x + region.Left))

						% bitsPerByte;



					bool isSet = (sourceBits[sourceIndex] & (0x80 >> sourceBit)) != 0;



					int resultIndex = (y * resultStride * bitsPerByte 

						+ x) / bitsPerByte;

					int resultBit = (y * resultStride * bitsPerByte 

						+ x) % bitsPerByte;



					if (!isSet) {

						continue;

					}



					resultBits[resultIndex] = (byte)(resultBits[resultIndex] | (0x80 >> resultBit));

				}

			}



			try

			{

				System.Runtime.InteropServices.Marshal.Copy(

					resultBits, 0, resultData.Scan0, resultBits.Length);

			}

			catch

			{

				result.Dispose();

				throw;

			}



			result.UnlockBits(resultData);

			return result;

		}



		#endregion Private Methods



	}



	#endregion ShapeRenderer

}
