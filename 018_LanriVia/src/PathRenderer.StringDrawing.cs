using System;

namespace LanriVia
{
    internal partial class PathRenderer : IPathRenderer
    {
        private System.Drawing.StringFormat PrepareFormat(string text, FontData fontData, ref System.Drawing.PointF position, bool useGlyphIndices, ref bool isDefaultAlignment)
        {
            if (text == null)
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("๐๓๕", 1));
            }

            isDefaultAlignment = true;
            TextFlags2 flags = GetDeviceState().GetTextAlign();
            System.Drawing.StringFormat ret = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;

            if (((int)flags & 1) > 0)
            {
                position = TransformPoint(GetDeviceState().GetCurrentPosition());
            }

            TextFlags2 horizontal = flags & TextFlags2.Center;
            if (horizontal == TextFlags2.Center || horizontal == TextFlags2.Right)
            {
                isDefaultAlignment = false;
            }

            TextFlags2 vertical = flags & TextFlags2.Baseline;
            if (vertical != TextFlags2.Baseline)
            {
                if (vertical == TextFlags2.Bottom)
                {
                    isDefaultAlignment = false;
                }
                else if (vertical == 0)
                {
                    position.Y += fontData.Ascent;
                }
            }

            if (((int)flags & 256) > 0)
            {
                ret.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
            }

            return ret;
        }

        private void DrawString(string text, System.Drawing.Font font, FontHandle fontSource, bool useFontSource, ushort[] glyphs, bool useGlyphs, System.Drawing.StringFormat format, System.Drawing.RectangleF bounds, FontData fontData, float fontSize, bool rotateAtOrigin, System.Drawing.RectangleF clipBounds)
        {
            if (!useGlyphs && text == null)
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("๐๓๔", 9));
            }
            if (useGlyphs && glyphs == null)
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("๐๓๕", 9));
            }
            if (format == null)
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("๐๓๕", 9));
            }
            if (useGlyphs && glyphs.Length == 0)
            {
                return;
            }
            if (useFontSource)
            {
                if (fontSource == null)
                {
                    return;
                }
            }
            else if (font == null)
            {
                return;
            }

            if (!useGlyphs && GetDeviceState().IsPathActive())
            {
                if (!useFontSource)
                {
                    GetDeviceState().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
                }
                else
                {
                    GetDeviceState().GetPath().AddString(text, new System.Drawing.FontFamily(DradaVexPdf.PdfDocumentControl.DecryptString("๐๓๕", 9)), (int)fontSource.GetStyle(), fontSource.GetSize(), bounds.Location, format);
                }
                return;
            }

            if (GetDeviceState().GetEscapement() != 0f)
            {
                GetDeviceState().SaveTransform(GetPainter().GetTransform());
                System.Drawing.Drawing2D.Matrix rotation = new System.Drawing.Drawing2D.Matrix();
                if (rotateAtOrigin)
                {
                    System.Drawing.PointF origin = new System.Drawing.PointF(bounds.X, bounds.Y);
                    rotation.Translate(bounds.X, bounds.Y);
                    rotation.RotateAt(GetDeviceState().GetEscapement(), origin, System.Drawing.Drawing2D.MatrixOrder.Append);
                    GetPainter().MultiplyTransform(rotation, System.Drawing.Drawing2D.MatrixOrder.Prepend);
                    bounds.Location = System.Drawing.PointF.Empty;
                }
                else
                {
                    System.Drawing.PointF center = new System.Drawing.PointF(bounds.X, bounds.Y + fontData.Ascent);
                    rotation.Translate(bounds.X, bounds.Y);
                    rotation.RotateAt(GetDeviceState().GetEscapement(), center, System.Drawing.Drawing2D.MatrixOrder.Append);
                    rotation.Translate(0f, -fontData.Ascent, System.Drawing.Drawing2D.MatrixOrder.Append);
                    GetPainter().MultiplyTransform(rotation, System.Drawing.Drawing2D.MatrixOrder.Prepend);
                    bounds.Location = System.Drawing.PointF.Empty;
                }
            }

            System.Drawing.Brush brush = new System.Drawing.SolidBrush(GetDeviceState().GetTextColor());
            try
            {
                ((ElementPainter)(object)GetPainter()).RenderText(text, glyphs, useGlyphs, font, fontSource, useFontSource, brush, bounds, format, fontSize, rotateAtOrigin, clipBounds);
            }
            finally
            {
                if (brush != null)
                {
                    brush.Dispose();
                }
            }

            if (GetDeviceState().GetEscapement() != 0f)
            {
                GetPainter().SetTransform(GetDeviceState().GetSavedTransform());
            }
        }

        private byte[] ReadBytes(System.IntPtr source, int length)
        {
            byte[] ret = new byte[length];
            if (source != System.IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.Copy(source, ret, 0, length);
            }
            return ret;
        }

        private void RenderPicture(int infoSize, uint bitsSize, System.IntPtr infoPointer, System.IntPtr bitsPointer, System.Drawing.RectangleF destRect, System.Drawing.RectangleF sourceRect, ElementKind kind, int usage)
        {
            this.RenderLayers(infoSize, bitsSize, infoPointer, bitsPointer, destRect, sourceRect, kind, usage, false, null, false);
        }

        private void RenderLayers(int infoSize, uint bitsSize, System.IntPtr infoPointer, System.IntPtr bitsPointer, System.Drawing.RectangleF destRect, System.Drawing.RectangleF sourceRect, ElementKind kind, int usage, bool drawFlag, System.Drawing.Bitmap maskBitmap, bool maskFlag)
        {
            System.Drawing.Bitmap image = null;
            if (infoSize > 0 && bitsSize > 0)
            {
                image = CreateBitmapFromDib(infoSize, bitsSize, infoPointer, bitsPointer, usage);
            }

            System.Drawing.RectangleF backRect = destRect;
            bool isClipped = false;
            if (renderContext.GetClipRegions().Count() > 0)
            {
                isClipped = renderContext.GetClipRegions().Intersects(backRect.X, renderContext.GetOffsetY() + backRect.Y, backRect.Width, backRect.Height);
            }

            if (!isClipped)
            {
                if (isActive)
                {
                    LayoutSegment[] segments = renderContext.GetLayoutSegments().FindOverlapping(renderContext.GetOffsetY() + destRect.Y, renderContext.GetPageInfo().PageIndex, destRect.Height);
                    SetSegments(segments);
                }

                if (renderContext.GetPageBoxes().Count() > 0)
                {
                    PageBox[] boxes = renderContext.GetPageBoxes().FindIntersecting(renderContext.GetPageInfo().PageIndex, backRect.X, renderContext.GetOffsetY() + backRect.Y, backRect.Width, backRect.Height);
                    SetPageBoxes(boxes);
                }

                if (renderContext.GetPageFrames().Count() > 0)
                {
                    PageFrame[] frames = renderContext.GetPageFrames().FindIntersecting(renderContext.GetPageInfo().PageIndex, backRect.X, renderContext.GetOffsetY() + backRect.Y, backRect.Width, backRect.Height);
                    SetPageFrames(frames);
                }

                GetPainter().DrawElement(image, GetDeviceState().GetBrush(), destRect, sourceRect, (uint)kind, drawFlag, maskBitmap, maskFlag);

                if (isActive)
                {
                    SetSegments((LayoutSegment[])null);
                }
                SetPageBoxes((PageBox[])null);
                SetPageFrames((PageFrame[])null);
            }

            if (image != null)
            {
                image.Dispose();
            }
        }
    }
}
