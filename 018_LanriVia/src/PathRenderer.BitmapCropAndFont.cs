using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using DradaVexPdf;

namespace LanriVia
{
    internal partial class PathRenderer : IPathRenderer
    {
        private Bitmap CropBitmap(Bitmap image, Rectangle bounds)
        {
            if (bounds.Left < 0 ||
                    bounds.Top < 0 ||
                    bounds.Right > image.Width ||
                    bounds.Bottom > image.Height)
                throw new Exception(PdfDocumentControl.DecryptString("", 6));

            Bitmap newImage = new Bitmap(bounds.Width, bounds.Height, image.PixelFormat);
            try
            {
                newImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            }
            catch
            {
                newImage.Dispose();
                throw;
            }
            Graphics g = null;
            try
            {
                g = Graphics.FromImage(newImage);
                g.DrawImage(image, 0, 0, bounds, GraphicsUnit.Pixel);
            }
            catch
            {
                newImage.Dispose();
                throw;
            }
            finally
            {
                if (g != null)
                    g.Dispose();
            }

            return newImage;
        }

        private Bitmap ExtractMonochromeBitmap(Bitmap image, Rectangle bounds)
        {
            if (image == null)
                throw new Exception(PdfDocumentControl.DecryptString("", 14));

            if (bounds.Left < 0 ||
                    bounds.Top < 0 ||
                    bounds.Right > image.Width ||
                    bounds.Bottom > image.Height)
                throw new Exception(PdfDocumentControl.DecryptString("", 14));

            BitmapData bitmapData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadWrite, image.PixelFormat);
            IntPtr imagePointer = bitmapData.Scan0;
            Int64 scan0 = imagePointer.ToInt64();
            if (bitmapData.Stride < 0)
                scan0 += bitmapData.Stride * (image.Height - 1);

            IntPtr firstLine = new IntPtr(scan0);
            int signedStride = bitmapData.Stride;
            int stride = Math.Abs(bitmapData.Stride);
            byte[] rgbByteArr = new byte[image.Height * stride];
            try
            {
                Marshal.Copy(firstLine, rgbByteArr, 0, rgbByteArr.Length);
            }
            finally
            {
                image.UnlockBits(bitmapData);
            }

            if (signedStride < 0)
            {
                byte[] tmpByteArr = new byte[rgbByteArr.Length];
                for (int srcY = image.Height - 1; srcY >= 0; srcY--)
                {
                    for (int x = 0; x < stride; x++)
                        tmpByteArr[(image.Height - srcY - 1) * stride + x] = rgbByteArr[srcY * stride + x];
                }
                rgbByteArr = tmpByteArr;
            }

            Bitmap newImage = new Bitmap(bounds.Width, bounds.Height, image.PixelFormat);
            try
            {
                newImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            }
            catch
            {
                newImage.Dispose();
                throw;
            }

            BitmapData newBitmapData = null;
            try
            {
                newBitmapData = newImage.LockBits(new Rectangle(0, 0, newImage.Width, newImage.Height), ImageLockMode.ReadWrite, newImage.PixelFormat);
            }
            catch
            {
                newImage.Dispose();
                throw;
            }
            int newStride = newBitmapData.Stride;
            byte[] newByteArr = new byte[newImage.Height * newStride];
            try
            {
                Marshal.Copy(newBitmapData.Scan0, newByteArr, 0, newByteArr.Length);
            }
            catch
            {
                newImage.Dispose();
                throw;
            }

            for (int y = 0; y < bounds.Height; y++)
            {
                for (int x8 = 0; x8 < bounds.Width; x8++)
                {
                    int srcPos = (y + bounds.Top) * stride * 8 + (x8 + bounds.Left);
                    bool bitWanted = (rgbByteArr[srcPos / 8] & (0x80 >> (srcPos % 8))) != 0;
                    int pos = (y * newStride * 8 + x8) / 8;
                    int bit = (y * newStride * 8 + x8) % 8;

                    if (bitWanted)
                        newByteArr[pos] = (Byte)(newByteArr[pos] | (0x80 >> bit));
                }
            }

            try
            {
                Marshal.Copy(newByteArr, 0, newBitmapData.Scan0, newByteArr.Length);
            }
            catch
            {
                newImage.Dispose();
                throw;
            }
            newImage.UnlockBits(newBitmapData);
            return newImage;
        }

        private void CreateFont(IntPtr record)
        {
            FontRequest request = (FontRequest)ReadRecord(record, typeof(FontRequest));
            string faceName = request.LogFont.FaceName;
            float size = request.LogFont.Height;
            size = ToDeviceUnits(size);
            if (size <= 0f)
                return;

            FontStyle style = FontStyle.Regular;
            if (request.LogFont.Italic)
                style |= FontStyle.Italic;
            if (request.LogFont.Underline)
                style |= FontStyle.Underline;
            if (request.LogFont.StrikeOut)
                style |= FontStyle.Strikeout;
            if ((int)request.LogFont.Weight > 600)
                style |= FontStyle.Bold;

            FontDescriptor descriptor = null;
            Font font = null;

            if (renderContext.GetRegisteredFonts().ContainsKey(faceName))
            {
                FontHandle registeredHandle = new FontHandle(renderContext.GetRegisteredFonts()[faceName] as FontEntry, size, style);
                descriptor = new FontDescriptor(registeredHandle, request.LogFont);
            }
            else if (renderContext.GetExtractedFonts().ContainsKey(faceName))
            {
                FontHandle extractedHandle = new FontHandle(renderContext.GetExtractedFonts()[faceName] as FontEntry, size, style);
                descriptor = new FontDescriptor(extractedHandle, request.LogFont);
            }
            else
            {
                bool needsEmbedding = false;
                font = null;
                try
                {
                    font = new Font(faceName, size, style);
                    if (faceName != null &&
                            faceName != string.Empty &&
                            faceName != PdfDocumentControl.DecryptString("", 18) &&
                            faceName != PdfDocumentControl.DecryptString("", 18) &&
                            font.Name != null &&
                            font.Name == PdfDocumentControl.DecryptString("", 18))
                        needsEmbedding = true;
                }
                catch
                {
                    needsEmbedding = true;
                    try
                    {
                        FontFamily family = new FontFamily(faceName);
                        if (style == FontStyle.Regular || (style & FontStyle.Bold) == FontStyle.Bold)
                        {
                            if (!family.IsStyleAvailable(style) && family.IsStyleAvailable(FontStyle.Italic))
                            {
                                style |= FontStyle.Italic;
                                font = new Font(faceName, size, style);
                                needsEmbedding = false;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                if (needsEmbedding && faceName != null && faceName != string.Empty)
                {
                    IntPtr hFont = GdiNative.CreateFontIndirect(request.LogFont);
                    if (hFont != IntPtr.Zero)
                    {
                        try
                        {
                            try
                            {
                                FontData fontData = default(FontData);
                                MemoryStream fontStream = IPdfFontElement.GetFontData(hFont, ref fontData);
                                FontEntry entry = new FontEntry(faceName, fontStream, fontData);
                                renderContext.GetExtractedFonts()[faceName] = entry;
                                FontHandle embeddedHandle = new FontHandle(entry, size, style);
                                descriptor = new FontDescriptor(embeddedHandle, request.LogFont);
                            }
                            catch
                            {
                            }
                        }
                        finally
                        {
                            GdiNative.DeleteObject(hFont);
                        }
                    }
                }

                if (descriptor == null)
                {
                    if (font == null)
                        throw new Exception(PdfDocumentControl.DecryptString("", 18));
                    descriptor = new FontDescriptor(font, request.LogFont);
                }
            }

            int fontIndex = request.FontIndex;
            GetPlaybackState().GetObjectTable().SetObject(descriptor, fontIndex);
        }
    }
}
