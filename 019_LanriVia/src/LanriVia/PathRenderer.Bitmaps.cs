/*
 * Plays a bitmap record that carries a source bitmap and an optional mask bitmap. It builds both
 * bitmaps from offsets inside the record and maps the destination, source and mask rectangles to
 * device space. It then passes the source rectangle through the record's source transform, crops
 * source and mask to their regions, and draws unless the destination falls in a hidden margin
 * area. DrawBitmapRegion crops through Graphics. CopyBitmapRegion crops bit by bit.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using DradaVexPdf;

namespace LanriVia
{
    internal partial class PathRenderer : GraphicsCallbackBase
    {
        private void RenderCanvasAt(IntPtr A_0)
        {
            ElementBounds header = (ElementBounds)ReadStructure(A_0, typeof(ElementBounds));

            // The stored offsets count from a point two ints before A_0, so subtracting two ints
            // makes them relative to A_0.
            int offset = header.OffBmiSrc - 2 * GraphicsCallbackBase.IntSize;
            IntPtr bitmapInfo = new IntPtr(A_0.ToInt64() + offset);
            int infoSize = header.OffBitsSrc;
            uint dataSize = header.CbBitsSrc;
            Bitmap sourceBitmap = null;
            // A bitmap is built only when both size values are positive; otherwise it stays null.
            if (infoSize > 0 && dataSize > 0)
            {
                sourceBitmap = this.CreateBitmap(infoSize, dataSize, A_0, bitmapInfo, (int)header.UsageSrc);
            }

            offset = header.OffBmiMask - 2 * GraphicsCallbackBase.IntSize;
            bitmapInfo = new IntPtr(A_0.ToInt64() + offset);
            infoSize = header.OffBitsMask;
            dataSize = header.CbBitsMask;
            Bitmap maskBitmap = null;
            if (infoSize > 0 && dataSize > 0)
            {
                maskBitmap = this.CreateBitmap(infoSize, dataSize, A_0, bitmapInfo, (int)header.UsageMask);
            }

            Rectangle destRect = new Rectangle(header.XDest, header.YDest, header.CxDest, header.CyDest);
            // The source and mask rectangles reuse the destination's width and height.
            Rectangle sourceRect = new Rectangle(header.XSrc, header.YSrc, header.CxDest, header.CyDest);
            Rectangle maskRect = new Rectangle(header.XMask, header.YMask, header.CxDest, header.CyDest);
            destRect = Rectangle.Truncate(ToDeviceRectangle(destRect));
            maskRect = Rectangle.Truncate(ToDeviceRectangle(maskRect));
            sourceRect = Rectangle.Truncate(ToDeviceRectangle(sourceRect));

            // The two corners are transformed and the rectangle is rebuilt from them. Example: a
            // scale of 2 maps (1,1) and (5,5) to (2,2) and (10,10), giving width 8. If the
            // transform throws, sourceRect keeps its device value, and the matrix is disposed
            // either way.
            Matrix sourceTransform = CreateMatrix(header.XformSrc);
            try
            {
                Point[] corners = new Point[] { new Point(sourceRect.Left, sourceRect.Top), new Point(sourceRect.Right, sourceRect.Bottom) };
                sourceTransform.TransformPoints(corners);
                sourceRect = new Rectangle(corners[0].X, corners[0].Y, corners[1].X - corners[0].X, corners[1].Y - corners[0].Y);
            }
            catch
            {
            }
            finally
            {
                sourceTransform.Dispose();
            }

            // Without a source bitmap nothing is drawn, and any mask already built is released
            // first.
            if (sourceBitmap == null)
            {
                if (maskBitmap != null)
                {
                    maskBitmap.Dispose();
                }
                return;
            }

            RectangleF destArea = destRect;

            // Cropping runs when the region starts past the origin or is smaller than the bitmap.
            // If cropping throws, the full bitmap is kept and drawn.
            if (sourceRect.Left > 0 || sourceRect.Top > 0 || sourceRect.Width < sourceBitmap.Width || sourceRect.Height < sourceBitmap.Height)
            {
                try
                {
                    Bitmap croppedSource = DrawBitmapRegion(sourceBitmap, sourceRect);
                    sourceBitmap.Dispose();
                    sourceBitmap = croppedSource;
                }
                catch
                {
                }
            }

            // If the mask crop fails, the inner catch disposes and clears the mask and the outer
            // catch swallows the rethrow, so drawing goes on without a mask.
            if (maskBitmap != null && (maskRect.Left > 0 || maskRect.Top > 0 || maskRect.Width < maskBitmap.Width || maskRect.Height < maskBitmap.Height))
            {
                try
                {
                    Bitmap croppedMask = null;
                    try
                    {
                        croppedMask = CopyBitmapRegion(maskBitmap, maskRect);
                    }
                    catch
                    {
                        maskBitmap.Dispose();
                        maskBitmap = null;
                        throw;
                    }
                    maskBitmap.Dispose();
                    maskBitmap = croppedMask;
                }
                catch
                {
                }
            }

            // A destination that hits a hidden area skips drawing but still reaches the disposal
            // below.
            bool hidden = false;
            if (this.renderContext.GetMargins().Count() > 0)
            {
                hidden = this.renderContext.GetMargins().HitTest((double)destArea.X, (double)(this.renderContext.GetVerticalOffset() + destArea.Y), (double)destArea.Width, (double)destArea.Height);
            }

            if (!hidden)
            {
                if (clipEnabled)
                {
                    TextFragment[] fragments = this.renderContext.GetOverlay().Find((double)(this.renderContext.GetVerticalOffset() + destRect.Y), this.renderContext.GetCurrentPage(), (double)destRect.Height);
                    DrawLineSegments(fragments);
                }

                if (this.renderContext.GetWatermark().Count > 0)
                {
                    TableCell[] cells = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), (double)destArea.X, (double)(this.renderContext.GetVerticalOffset() + destArea.Y), (double)destArea.Width, (double)destArea.Height);
                    DrawCurveSegments(cells);
                }

                if (this.renderContext.GetBorder().Count > 0)
                {
                    TableColumn[] columns = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), (double)destArea.X, (double)(this.renderContext.GetVerticalOffset() + destArea.Y), (double)destArea.Width, (double)destArea.Height);
                    DrawFillSegments(columns);
                }

                // The current fill brush and the record's raster operation are passed along with
                // the cropped source and mask.
                Canvas.DrawImageWithBrush(sourceBitmap, this.CurrentState.FillBrush(), (RectangleF)destRect, (RectangleF)sourceRect, (uint)header.RasterOp, false, maskBitmap, true);

                if (clipEnabled)
                {
                    DrawLineSegments(null);
                }
                DrawCurveSegments(null);
                DrawFillSegments(null);
            }

            sourceBitmap.Dispose();
            if (maskBitmap != null)
            {
                maskBitmap.Dispose();
            }
        }

        /// <summary>
        /// Returns a new bitmap, owned by the caller, holding the region in the source's pixel
        /// format and resolution. A region outside the bitmap throws before allocation, and a later
        /// failure disposes the new bitmap and rethrows.
        /// </summary>
        private Bitmap DrawBitmapRegion(Bitmap source, Rectangle region)
        {
            if (region.Left < 0 || region.Top < 0 || region.Right > source.Width || region.Bottom > source.Height)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("p/TtwyjFABBvQ67NHTNfWqriWYH1Rl0jh5M6v2pTCfypVdDO7Pk4+5a8X7mwKoI4ncYuL/DUmSmT4zB3meflB3nmadQddlhVuOb7n5tFQKKaM5zwT25CDxToEvkc12eeUjDW/JXfJaACsi6M2NJEmeH3jIKwchFVyXuP8IfQqqMsFD2VLBxo4nSVv1rYjshe2IQzmBXGWvv3uK/YWDVqva5IVsOgtDj3vVgf5OYtNGSSZmXjaXb+REgqmwYAvK4w==", 13));
            }

            Bitmap bitmap = new Bitmap(region.Width, region.Height, source.PixelFormat);
            try
            {
                bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            }
            catch
            {
                bitmap.Dispose();
                throw;
            }

            Graphics graphics = null;
            try
            {
                graphics = Graphics.FromImage(bitmap);
                graphics.DrawImage(source, 0, 0, region, GraphicsUnit.Pixel);
            }
            catch
            {
                bitmap.Dispose();
                throw;
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Copies region A_1 of A_0 bit by bit, reading one bit per pixel with the most significant
        /// bit first. Rows are read out whole, put in top-to-bottom order, and each set bit is
        /// placed into a fresh bitmap of the same format and resolution.
        /// </summary>
        private Bitmap CopyBitmapRegion(Bitmap A_0, Rectangle A_1)
        {
            if (A_0 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }
            if (A_1.Left < 0 || A_1.Top < 0 || A_1.Right > A_0.Width || A_1.Bottom > A_0.Height)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }

            BitmapData sourceData = A_0.LockBits(new Rectangle(0, 0, A_0.Width, A_0.Height), ImageLockMode.ReadWrite, A_0.PixelFormat);
            long address = sourceData.Scan0.ToInt64();
            // With a negative stride, Scan0 is the top row at the highest address, so adding
            // Stride times (Height - 1) reaches the lowest address and one copy covers every row.
            // Example: height 3 and stride -4 start 8 bytes below Scan0.
            if (sourceData.Stride < 0)
            {
                address += sourceData.Stride * (A_0.Height - 1);
            }
            IntPtr firstLine = new IntPtr(address);
            int sourceStride = sourceData.Stride;
            int lineLength = Math.Abs(sourceData.Stride);
            byte[] sourceBytes = new byte[A_0.Height * lineLength];
            try
            {
                Marshal.Copy(firstLine, sourceBytes, 0, sourceBytes.Length);
            }
            finally
            {
                A_0.UnlockBits(sourceData);
            }

            // A block read from a negative stride holds the rows bottom first. This loop reverses
            // them so that row 0 is the top row.
            if (sourceStride < 0)
            {
                byte[] flipped = new byte[sourceBytes.Length];
                for (int line = A_0.Height - 1; line >= 0; line--)
                {
                    for (int i = 0; i < lineLength; i++)
                    {
                        flipped[(A_0.Height - line - 1) * lineLength + i] = sourceBytes[line * lineLength + i];
                    }
                }
                sourceBytes = flipped;
            }

            Bitmap result = new Bitmap(A_1.Width, A_1.Height, A_0.PixelFormat);
            try
            {
                result.SetResolution(A_0.HorizontalResolution, A_0.VerticalResolution);
            }
            catch
            {
                result.Dispose();
                throw;
            }

            BitmapData resultData = null;
            try
            {
                resultData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.ReadWrite, result.PixelFormat);
            }
            catch
            {
                result.Dispose();
                throw;
            }
            int resultStride = resultData.Stride;
            // The result's own stride sizes this buffer, and it can differ from lineLength.
            byte[] resultBytes = new byte[result.Height * resultStride];
            try
            {
                Marshal.Copy(resultData.Scan0, resultBytes, 0, resultBytes.Length);
            }
            catch
            {
                result.Dispose();
                throw;
            }

            // Example: with lineLength 4, source row 1 and column 10 give bit 42, which is byte 5
            // with mask 128 >> 2 = 32. Only set bits are written; the other bits keep the value
            // read from the new bitmap.
            for (int row = 0; row < A_1.Height; row++)
            {
                for (int column = 0; column < A_1.Width; column++)
                {
                    int sourceBit = (row + A_1.Top) * lineLength * 8 + (column + A_1.Left);
                    bool isSet = (sourceBytes[sourceBit / 8] & (128 >> (sourceBit % 8))) != 0;
                    int targetBit = row * resultStride * 8 + column;
                    if (isSet)
                    {
                        resultBytes[targetBit / 8] = (byte)(resultBytes[targetBit / 8] | (128 >> (targetBit % 8)));
                    }
                }
            }

            try
            {
                Marshal.Copy(resultBytes, 0, resultData.Scan0, resultBytes.Length);
            }
            catch
            {
                result.Dispose();
                throw;
            }
            result.UnlockBits(resultData);
            return result;
        }
    }
}
