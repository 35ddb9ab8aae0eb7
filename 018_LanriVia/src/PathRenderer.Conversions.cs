using DradaVexPdf;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace LanriVia
{
	internal partial class PathRenderer : IPathRenderer
	{
		private BoundsCalculator ReadRect(byte[] data, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 18));
			}
			int step = IPathRenderer.wl;
			int left = BitConverter.ToInt32(data, offset);
			offset += step;
			int top = BitConverter.ToInt32(data, offset);
			offset += step;
			int right = BitConverter.ToInt32(data, offset);
			offset += step;
			int bottom = BitConverter.ToInt32(data, offset);
			offset += step;
			return new BoundsCalculator(left, top, right, bottom);
		}

		private int[] ReadIntArray(byte[] data, int count, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 0));
			}
			int[] result = new int[count];
			for (int i = 0; i < count; i++)
			{
				int value = BitConverter.ToInt32(data, offset);
				offset += IPathRenderer.wl;
				result[i] = value;
			}
			return result;
		}

		private Point[] ReadPointArray(byte[] data, int count, ref int offset, bool wide)
		{
			if (data == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 16));
			}
			Point[] result = new Point[count];
			for (int i = 0; i < count; i++)
			{
				int x = this.ReadNumber(data, ref offset, wide);
				int y = this.ReadNumber(data, ref offset, wide);
				Point point = new Point(x, y);
				result[i] = Point.Truncate(this.ᜃ((PointF)point));
			}
			return result;
		}

		private int ReadNumber(byte[] data, ref int offset, bool wide)
		{
			if (data == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 3));
			}
			int value;
			if (wide)
			{
				value = BitConverter.ToInt32(data, offset);
			}
			else
			{
				value = BitConverter.ToInt16(data, offset);
			}
			offset += wide ? IPathRenderer.wl : IPathRenderer.ᜄ;
			return value;
		}

		private void SetAdvancedGraphicsMode()
		{
			int mode = GdiNative.GetGraphicsMode(this.ᜇ().xu());
			if (mode <= 0)
			{
				return;
			}
			PathState state = (PathState)mode;
			if (state == PathState.ᜁ)
			{
				return;
			}
			GdiNative.SetGraphicsMode(this.ᜇ().xu(), 2);
		}

		private PointF[] ConvertRawPoints(RawPoint[] points)
		{
			if (points == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 6));
			}
			PointF[] result = new PointF[points.Length];
			int count = points.Length;
			for (int i = 0; i < count; i++)
			{
				result[i] = this.ᜃ(RawPoint.ᜂ(points[i]));
			}
			return result;
		}

		private PointF[] ConvertIntPoints(PointRecord[] points)
		{
			if (points == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 2));
			}
			PointF[] result = new PointF[points.Length];
			int count = points.Length;
			for (int i = 0; i < count; i++)
			{
				result[i] = this.ᜃ(PointRecord.ᜂ(points[i]));
			}
			return result;
		}

		private PointRecord[] ToIntPoints(RawPoint[] points)
		{
			if (points == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 10));
			}
			PointRecord[] result = new PointRecord[points.Length];
			int count = points.Length;
			for (int i = 0; i < count; i++)
			{
				RawPoint point = points[i];
				result[i] = new PointRecord((int)point.ᜀ, (int)point.ᜁ);
			}
			return result;
		}

		private PointF[] PrependCurrentPoint(PointF[] points)
		{
			if (points == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 4));
			}
			this.ᜇ().ᜟ();
			PointF[] result = new PointF[points.Length + 1];
			result[0] = this.ᜃ(this.ᜇ().ᜟ());
			Array.Copy(points, 0, result, 1, points.Length);
			return result;
		}

		private Matrix ToMatrix(MatrixData data)
		{
			return new Matrix(data.ᜀ, data.ᜁ, data.ᜂ, data.ᜃ, data.ᜄ, data.ᜅ);
		}

		private float ComputeArcAngle(float x1, float y1, float x2, float y2)
		{
			double distance = Math.Sqrt(Math.Pow(x2 - x1, 2.0) + Math.Pow(y2 - y1, 2.0));
			float angle = 0f;
			if (distance == 0.0)
			{
				return angle;
			}
			double cosine = (x2 - x1) / distance;
			float radians = (float)Math.Acos(cosine);
			angle = (float)(radians / Math.PI * 180.0);
			if (y2 < y1)
			{
				angle = -angle;
			}
			if (angle < 0f)
			{
				angle = 360f + angle;
			}
			return angle;
		}

		private PointF ArcToCurrentPoint(Rectangle bounds, Point end)
		{
			PointF start = this.ᜇ().ᜟ();
			GdiNative.ArcTo(this.ᜇ().xu(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, end.X, end.Y, end.X, end.Y);
			PointF current = this.ᜇ().ᜟ();
			this.ᜇ().xw(start);
			return current;
		}

		private Bitmap CreateBitmapFromDib(int bitsOffset, uint bitsSize, IntPtr record, IntPtr header, int usage)
		{
			bitsOffset -= 2 * IPathRenderer.wl;
			IntPtr bitsPointer = new IntPtr(record.ToInt64() + bitsOffset);
			byte[] bits = new byte[bitsSize];
			Marshal.Copy(bitsPointer, bits, 0, bits.Length);
			IntPtr hBitmap = GdiNative.CreateDIBitmap(this.ᜇ().xu(), header, 4u, bits, header, (uint)usage);
			Bitmap bitmap = null;
			if (hBitmap != IntPtr.Zero)
			{
				bitmap = Image.FromHbitmap(hBitmap);
			}
			GdiNative.DeleteObject(hBitmap);
			return bitmap;
		}

		private Bitmap CreateBitmapFromDibInfo(int bitsOffset, uint bitsSize, IntPtr record, IntPtr header, int usage)
		{
			bitsOffset -= 2 * IPathRenderer.wl;
			IntPtr bitsPointer = new IntPtr(record.ToInt64() + bitsOffset);
			byte[] bits = new byte[bitsSize];
			Marshal.Copy(bitsPointer, bits, 0, bits.Length);
			Type infoType = typeof(ClipElement);
			ClipElement info = (ClipElement)this.ᜃ(header, infoType);
			IntPtr hBitmap = GdiNative.CreateBitmap(info.ᜁ, info.ᜂ, 1u, 1u, IntPtr.Zero);
			GdiNative.SetDIBits(this.ᜇ().xu(), hBitmap, 0u, (uint)info.ᜂ, bits, header, (uint)usage);
			Bitmap bitmap = null;
			if (hBitmap != IntPtr.Zero)
			{
				bitmap = Image.FromHbitmap(hBitmap);
			}
			GdiNative.DeleteObject(hBitmap);
			return bitmap;
		}

		private float ToDeviceUnits(float value)
		{
			value = Math.Abs(value);
			float converted = this.ᜄ(value);
			float scaled = converted * 72f;
			PointF resolution = this.ᜇ().ᜥ();
			return Math.Abs(scaled / resolution.X);
		}

		private FontData CreateFontHandle(Font font)
		{
			if (font == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 11));
			}
			FontData fontData = default(FontData);
			IntPtr hFont = font.ToHfont();
			IntPtr buffer = IntPtr.Zero;
			using (Bitmap bitmap = new Bitmap(1, 1))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					IntPtr hdc = graphics.GetHdc();
					IntPtr oldObject = GdiNative.SelectObject(hdc, hFont);
					int size = GdiNative.ᜀ(hdc, 0, IntPtr.Zero);
					if (size != 0)
					{
						buffer = Marshal.AllocHGlobal(size);
						size = GdiNative.ᜀ(hdc, size, buffer);
						if (size != 0)
						{
							fontData = (FontData)this.ᜃ(buffer, typeof(FontData));
						}
						Marshal.FreeHGlobal(buffer);
					}
					GdiNative.SelectObject(hdc, oldObject);
					GdiNative.DeleteObject(hFont);
					graphics.ReleaseHdc(hdc);
				}
			}
			return fontData;
		}
	}
}
