/*
 * Converts GDI logical coordinates to device coordinates through LPtoDP on the cached device
 * context, and decodes integers, rectangles and point lists from little byte buffers while
 * advancing a shared offset. The point readers and array converters all pass through
 * LogicalToDevicePoint, so each result is already in device space except FloatPointsToNative,
 * which only truncates. Remaining helpers switch the context's graphics mode, build a Matrix,
 * measure a segment's angle, run ArcTo, and turn DIB bits held at a native record pointer into a
 * managed Bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;
using System.Runtime.InteropServices;

using DradaVexPdf;

namespace LanriVia
{
	internal partial class ElementRenderer : CanvasBase
	{
		/// <summary>
		/// Truncates toward zero before mapping, so 3.9 becomes 3, and the device result is always
		/// a whole number even though it is returned as PointF.
		/// </summary>
		private PointF LogicalToDevicePoint(PointF logicalPoint)
		{
			Point point = Point.Truncate(logicalPoint);
			NativePoint[] array = new NativePoint[]
			{
				NativePoint.Convert(point)
			};
			GdiNative.LPtoDP(this.GetCache().Hdc(), array, 1);
			point = NativePoint.ToPoint(array[0]);
			return point;
		}

		/// <summary>
		/// The location is mapped as a point, but the size goes through ConvertWidth and
		/// ConvertHeight, which subtract the mapped origin, so the width and height are not shifted
		/// by any viewport or window offset.
		/// </summary>
		public RectangleF LogicalToDeviceRectangle(RectangleF rectangle)
		{
			RectangleF empty = RectangleF.Empty;
			empty.Location = this.LogicalToDevicePoint(rectangle.Location);
			empty.Width = this.ConvertWidth(rectangle.Width);
			empty.Height = this.ConvertHeight(rectangle.Height);
			return empty;
		}

		private float TransformX(float value)
		{
			Point point = new Point((int)value, (int)value);
			NativePoint[] array = new NativePoint[]
			{
				NativePoint.Convert(point)
			};
			GdiNative.LPtoDP(this.GetCache().Hdc(), array, 1);
			point = NativePoint.ToPoint(array[0]);
			return (float)point.X;
		}

		private float TransformY(float value)
		{
			Point point = new Point((int)value, (int)value);
			NativePoint[] array = new NativePoint[]
			{
				NativePoint.Convert(point)
			};
			GdiNative.LPtoDP(this.GetCache().Hdc(), array, 1);
			point = NativePoint.ToPoint(array[0]);
			return (float)point.Y;
		}

		/// <summary>
		/// Maps both (width, width) and (0, 0) and subtracts their X values, giving an extent
		/// rather than a position; if X maps as 2x + 10, a width of 5 gives 20 - 10 = 10.
		/// </summary>
		private float ConvertWidth(float width)
		{
			PointF point = new PointF(width, width);
			point = this.LogicalToDevicePoint(point);
			PointF point2 = this.LogicalToDevicePoint(PointF.Empty);
			return point.X - point2.X;
		}

		private float ConvertHeight(float height)
		{
			PointF point = new PointF(height, height);
			point = this.LogicalToDevicePoint(point);
			PointF point2 = this.LogicalToDevicePoint(PointF.Empty);
			return point.Y - point2.Y;
		}

		/// <summary>
		/// Reads four Int32 values in the order left, top, right, bottom, in the machine's byte
		/// order via BitConverter, and leaves offset just past the last one.
		/// </summary>
		private FontBounds ReadRectangle(byte[] data, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			int byteCount = CanvasBase.Int32Size;
			int left = BitConverter.ToInt32(data, offset);
			offset += byteCount;
			int top = BitConverter.ToInt32(data, offset);
			offset += byteCount;
			int right = BitConverter.ToInt32(data, offset);
			offset += byteCount;
			int bottom = BitConverter.ToInt32(data, offset);
			offset += byteCount;
			return new FontBounds(left, top, right, bottom);
		}

		/// <summary>
		/// Reads count consecutive Int32 values; a count of zero returns an empty array without
		/// touching data or offset.
		/// </summary>
		private int[] ReadIntArray(byte[] data, int count, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			int[] array = new int[count];
			for (int i = 0; i < count; i++)
			{
				int value = BitConverter.ToInt32(data, offset);
				offset += CanvasBase.Int32Size;
				array[i] = value;
			}
			return array;
		}

		/// <summary>
		/// Each point is x then y, each 16 or 32 bits wide per isInt32, and is mapped to device
		/// space and truncated before being stored.
		/// </summary>
		private Point[] ReadPointArray(byte[] data, int count, ref int offset, bool isInt32)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			Point[] array = new Point[count];
			for (int i = 0; i < count; i++)
			{
				int x = this.ReadInteger(data, ref offset, isInt32);
				int y = this.ReadInteger(data, ref offset, isInt32);
				Point pt = new Point(x, y);
				array[i] = Point.Truncate(this.LogicalToDevicePoint(pt));
			}
			return array;
		}

		private int ReadInteger(byte[] data, ref int offset, bool isInt32)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			int value;
			if (isInt32)
			{
				value = BitConverter.ToInt32(data, offset);
			}
			else
			{
				// A 16-bit value is sign-extended to int, so 0xFFFF reads as -1.
				value = BitConverter.ToInt16(data, offset);
			}
			offset += (isInt32 ? CanvasBase.Int32Size : CanvasBase.Int16Size);
			return value;
		}

		private void ApplyAdvancedGraphicsMode()
		{
			// A zero result leaves the mode alone; any other mode than 2 is switched to 2.
			int mode = GdiNative.GetGraphicsMode(this.GetCache().Hdc());
			if (mode > 0 && mode != 2)
			{
				GdiNative.SetGraphicsMode(this.GetCache().Hdc(), 2);
			}
		}

		private PointF[] FloatPointsToPointF(FloatPoint[] points)
		{
			if (points == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}
			PointF[] array = new PointF[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				array[i] = this.LogicalToDevicePoint(FloatPoint.Convert(points[i]));
			}
			return array;
		}

		private PointF[] NativePointsToPointF(NativePoint[] points)
		{
			if (points == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			PointF[] array = new PointF[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				array[i] = this.LogicalToDevicePoint(NativePoint.Convert(points[i]));
			}
			return array;
		}

		/// <summary>
		/// Unlike the two converters above, this does no logical-to-device mapping; coordinates are
		/// only truncated toward zero.
		/// </summary>
		private NativePoint[] FloatPointsToNative(FloatPoint[] points)
		{
			if (points == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			NativePoint[] array = new NativePoint[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				FloatPoint point = points[i];
				array[i] = new NativePoint((int)point.X, (int)point.Y);
			}
			return array;
		}

		/// <summary>
		/// The current position, mapped to device space, becomes element 0, and the given points,
		/// copied without further mapping, follow from index 1.
		/// </summary>
		private PointF[] PrependCurrentPoint(PointF[] points)
		{
			if (points == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			this.GetCache().CurrentPosition();
			PointF[] array2 = new PointF[points.Length + 1];
			array2[0] = this.LogicalToDevicePoint(this.GetCache().CurrentPosition());
			Array.Copy(points, 0, array2, 1, points.Length);
			return array2;
		}

		private Matrix CreateMatrix(MatrixElements elements)
		{
			// Argument order matches the System.Drawing Matrix constructor: the 2x2 part row by
			// row, then the X and Y offsets.
			return new Matrix(elements.M11, elements.M12, elements.M21, elements.M22, elements.OffsetX, elements.OffsetY);
		}

		/// <summary>
		/// Acos yields 0 to 180 degrees; when the end lies above the start (y2 &lt; y1) the angle
		/// is negated and then lifted by 360, so results fall in [0, 360). From (0,0) to (0,-1):
		/// acos(0) is 90, negated to -90, returned as 270. Equal points return 0.
		/// </summary>
		private float ComputeAngleDegrees(float x1, float y1, float x2, float y2)
		{
			double length = Math.Sqrt(Math.Pow((double)(x2 - x1), 2.0) + Math.Pow((double)(y2 - y1), 2.0));
			if (length == 0.0)
			{
				return 0f;
			}
			float angle = (float)((float)Math.Acos((x2 - x1) / length) / Math.PI * 180.0);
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

		private PointF ArcToPoint(Rectangle bounds, Point endPoint)
		{
			// The position before the arc is saved and put back afterwards, so the caller receives
			// the point the arc ends at without the current position staying moved.
			PointF location = this.GetCache().CurrentPosition();
			GdiNative.ArcTo(this.GetCache().Hdc(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, endPoint.X, endPoint.Y, endPoint.X, endPoint.Y);
			PointF result = this.GetCache().CurrentPosition();
			this.GetCache().SetCurrentPosition(location);
			return result;
		}

		private Bitmap CreateBitmapFromDib(int offset, uint size, IntPtr recordPointer, IntPtr bitmapInfo, int usage)
		{
			// The caller's offset counts from a point two Int32Size values past recordPointer, so
			// it is shifted back by that amount before the bits are copied.
			offset -= 2 * CanvasBase.Int32Size;
			IntPtr source = new IntPtr(recordPointer.ToInt64() + offset);
			byte[] array = new byte[(int)size];
			Marshal.Copy(source, array, 0, array.Length);
			IntPtr hbitmap = GdiNative.CreateDIBitmap(this.GetCache().Hdc(), bitmapInfo, 4u, array, bitmapInfo, (uint)usage);
			Bitmap result = null;
			if (hbitmap != IntPtr.Zero)
			{
				// FromHbitmap produces a managed Bitmap separate from the GDI handle, which is why
				// the handle can be deleted right after.
				result = Image.FromHbitmap(hbitmap);
			}
			GdiNative.DeleteObject(hbitmap);
			return result;
		}

		private Bitmap CreateBitmapWithBits(int offset, uint size, IntPtr recordPointer, IntPtr bitmapInfo, int usage)
		{
			offset -= 2 * CanvasBase.Int32Size;
			IntPtr source = new IntPtr(recordPointer.ToInt64() + offset);
			byte[] array = new byte[(int)size];
			Marshal.Copy(source, array, 0, array.Length);
			BitmapSize bitmapSize = (BitmapSize)this.ReadStructure(bitmapInfo, typeof(BitmapSize));
			// Builds a bitmap of one plane and one bit per pixel using the width and height read
			// from bitmapInfo, then SetDIBits fills it with the copied bits for every scan line.
			IntPtr hbitmap = GdiNative.CreateBitmap(bitmapSize.Width, bitmapSize.Height, 1u, 1u, IntPtr.Zero);
			GdiNative.SetDIBits(this.GetCache().Hdc(), hbitmap, 0u, (uint)bitmapSize.Height, array, bitmapInfo, (uint)usage);
			Bitmap result = null;
			if (hbitmap != IntPtr.Zero)
			{
				result = Image.FromHbitmap(hbitmap);
			}
			GdiNative.DeleteObject(hbitmap);
			return result;
		}
	}
}
