/*
 * Records the areas covered by text output records and replays texture-brush, stretch-mode, layout
 * and single-point line records. It also holds helpers for unmarshalling record structures from
 * raw pointers. The RenderElements overloads hand clip, band and decoration runs to the renderer.
 * Drawing code sets them just before a draw call and passes null right afterwards to clear them.
 * Record offsets are relative to a point two record fields before the pointer these methods
 * receive, which is why several of them subtract 2 * RecordFieldSize.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace LanriVia
{
	internal partial class ElementRenderer : CanvasBase
	{
		/// <summary>
		/// Passing null clears the text elements on the renderer. The two overloads below follow
		/// the same pattern for image and shape elements.
		/// </summary>
		private void RenderElements(ClipRegion[] regions)
		{
			((RepeatingCanvasRenderer2)this.GetRenderer()).SetTextElements(regions);
		}

		private void RenderElements(BandRun[] bands)
		{
			((RepeatingCanvasRenderer2)this.GetRenderer()).SetImageElements(bands);
		}

		private void RenderElements(DecorationRun[] decorations)
		{
			((RepeatingCanvasRenderer2)this.GetRenderer()).SetShapeElements(decorations);
		}

		private Graphics GetGraphics()
		{
			return ((RepeatingCanvasRenderer2)this.GetRenderer()).GetGraphics();
		}

		/// <summary>
		/// Reads a text output record without drawing it. It rejects empty text, text that is only
		/// whitespace (glyph runs skip this test), bounds that are negative in both directions and
		/// lie at the origin, and zero-height bounds. When the render context and its text areas
		/// exist, it adds the record's bounds, shifted by OffsetY into page coordinates, to
		/// TextAreas.
		/// </summary>
		private void PlayRecord(IntPtr recordPtr, bool unicode)
		{
			TextItem item = (TextItem)this.ReadStructure(recordPtr, typeof(TextItem));
			RectangleF bounds = FontBounds.ToRectangleF(item.Bounds);
			int charCount = item.Text.CharCount;
			int stringOffset = item.Text.StringOffset - 2 * CanvasBase.RecordFieldSize;
			IntPtr textPtr = new IntPtr(recordPtr.ToInt64() + stringOffset);
			// Unicode records use two bytes per character, and single-byte records use one.
			int byteCount = unicode ? charCount * 2 : charCount;
			byte[] bytes = new byte[byteCount];
			Marshal.Copy(textPtr, bytes, 0, byteCount);
			bool isGlyphIndices = false;
			ushort[] glyphs = null;
			string text = string.Empty;
			// With option bit 16 set, the bytes hold 16-bit glyph indices, not characters.
			if ((item.Text.Options & 16) != 0)
			{
				isGlyphIndices = true;
				glyphs = this.BytesToUShorts(bytes);
				if (glyphs == null || glyphs.Length == 0)
				{
					return;
				}
			}
			else
			{
				if (unicode)
				{
					text = Encoding.Unicode.GetString(bytes);
				}
				else
				{
					text = Encoding.ASCII.GetString(bytes);
				}
				if (text == null || text.Length == 0)
				{
					return;
				}
			}
			if (item.Bounds.Width() < 0 && item.Bounds.Height() < 0)
			{
				Point location = item.Bounds.Location();
				if (location.X == 0 && location.Y == 0)
				{
					return;
				}
			}
			if (item.Bounds.Height() == 0)
			{
				return;
			}
			if (!isGlyphIndices && text.Trim() == string.Empty)
			{
				return;
			}
			if (this.renderContext == null || this.renderContext.TextAreas() == null)
			{
				return;
			}
			RectangleF area = bounds;
			area.Y += this.renderContext.OffsetY();
			this.renderContext.TextAreas().AddArea(area, (string)null);
		}

		/// <summary>
		/// Joins byte pairs in little-endian order. For example, bytes {0x41, 0x00, 0x42, 0x01}
		/// become {0x0041, 0x0142}.
		/// </summary>
		private ushort[] BytesToUShorts(byte[] bytes)
		{
			ushort[] result = new ushort[bytes.Length / 2];
			int index = 0;
			int resultIndex = 0;
			while (index < bytes.Length)
			{
				ushort value = (ushort)(bytes[index++] + (bytes[index++] << 8));
				result[resultIndex++] = value;
			}
			return result;
		}

		private void FillWithTexture(IntPtr recordPtr)
		{
			BitmapRecord record = (BitmapRecord)this.ReadStructure(recordPtr, typeof(BitmapRecord));
			int infoOffset = record.InfoOffset;
			infoOffset -= 2 * CanvasBase.RecordFieldSize;
			IntPtr infoPtr = new IntPtr(recordPtr.ToInt64() + infoOffset);
			int bitsOffset = record.BitsOffset;
			uint bitsSize = record.BitsSize;
			// A null result means no brush is created, and the object slot is left untouched.
			Bitmap bitmap = this.CreateBitmapFromDib(bitsOffset, bitsSize, recordPtr, infoPtr, record.Usage);
			if (bitmap == null)
			{
				return;
			}
			TextureBrush brush = new TextureBrush(bitmap);
			int objectIndex = record.ObjectIndex;
			// Stored under the record's ObjectIndex so that later records can refer to the brush
			// by that index.
			this.GetCache().Cache().SetObject(brush, objectIndex);
		}

		private void ApplyStretchMode(IntPtr recordPtr)
		{
			IntRecord record = (IntRecord)this.ReadStructure(recordPtr, typeof(IntRecord));
			GdiNative.SetStretchBltMode(this.GetCache().Hdc(), record.Value);
		}

		private void ApplyLayout(IntPtr recordPtr)
		{
			IntRecord record = (IntRecord)this.ReadStructure(recordPtr, typeof(IntRecord));
			GdiNative.SetLayout(this.GetCache().Hdc(), record.Value);
		}

		/// <summary>
		/// Draws a record that holds a single position and a color. The position is mapped to
		/// device space and used for both ends of the line, so the line and its bounding box have
		/// zero size.
		/// </summary>
		private void DrawPolyline(IntPtr recordPtr)
		{
			PathRecord record = (PathRecord)this.ReadStructure(recordPtr, typeof(PathRecord));
			Color color = ColorConverter.FromArgbValue(record.ColorValue);
			PointF point = this.LogicalToDevicePoint(NativePoint.ToPointF(record.Position));
			PointF[] points = new PointF[] { point, point };
			// The using block disposes the pen on every path, including the early return when the
			// point is excluded.
			using (Pen pen = new Pen(color))
			{
				float minX = float.MaxValue;
				float maxX = float.MinValue;
				float minY = float.MaxValue;
				float maxY = float.MinValue;
				foreach (PointF current in points)
				{
					if (current.Y < minY)
					{
						minY = current.Y;
					}
					if (current.X < minX)
					{
						minX = current.X;
					}
					if (current.Y > maxY)
					{
						maxY = current.Y;
					}
					if (current.X > maxX)
					{
						maxX = current.X;
					}
				}
				RectangleF lineBounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
				bool excluded = false;
				if (this.renderContext.Exclusions().Count() > 0)
				{
					excluded = this.renderContext.Exclusions().Intersects((double)lineBounds.X, (double)(this.renderContext.OffsetY() + lineBounds.Y), (double)lineBounds.Width, (double)lineBounds.Height);
				}
				if (excluded)
				{
					return;
				}
				if (clipEnabled)
				{
					// Both operands are the same point, so top is point.Y and height is 0. Clip
					// regions are therefore looked up at a single vertical position.
					float top = Math.Min(point.Y, point.Y);
					float height = Math.Abs(point.Y - point.Y);
					ClipRegion[] regions = this.renderContext.Clips().Find((double)(this.renderContext.OffsetY() + top), this.renderContext.Page().Index, (double)height);
					this.RenderElements(regions);
				}
				if (this.renderContext.Bands().Count() > 0)
				{
					BandRun[] bands = this.renderContext.Bands().Find(this.renderContext.Page().Index, (double)lineBounds.X, (double)(this.renderContext.OffsetY() + lineBounds.Y), (double)lineBounds.Width, (double)lineBounds.Height);
					this.RenderElements(bands);
				}
				if (this.renderContext.Decorations().Count() > 0)
				{
					DecorationRun[] decorations = this.renderContext.Decorations().Find(this.renderContext.Page().Index, (double)lineBounds.X, (double)(this.renderContext.OffsetY() + lineBounds.Y), (double)lineBounds.Width, (double)lineBounds.Height);
					this.RenderElements(decorations);
				}
				this.GetRenderer().DrawPolyline(pen, points);
				if (clipEnabled)
				{
					this.RenderElements((ClipRegion[])null);
				}
				this.RenderElements((BandRun[])null);
				this.RenderElements((DecorationRun[])null);
			}
		}

		/// <summary>
		/// Unmarshals a boxed copy of the given struct type from ptr. Passing a null type throws.
		/// </summary>
		private ValueType ReadStructure(IntPtr ptr, Type type)
		{
			if (type == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			return (ValueType)Marshal.PtrToStructure(ptr, type);
		}

		/// <summary>
		/// Fills the public fields of target from memory, one after another. A non-array field is
		/// read at the current pointer, which then moves forward by that field's marshaled size.
		/// The last uint read sets how many elements the next array field gets. For example, a uint
		/// of 3 followed by an array field reads three elements. The caller's value is boxed once
		/// and changed in place, so only the returned value holds the result.
		/// </summary>
		private ValueType CopyStructureFields(IntPtr ptr, ValueType target)
		{
			object boxed = target;
			Type type = target.GetType();
			IntPtr current = new IntPtr(ptr.ToInt64());
			FieldInfo[] fields = type.GetFields();
			uint count = 0u;
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo field = fields[i];
				Type fieldType = field.FieldType;
				if (fieldType.IsArray)
				{
					Type elementType = fieldType.GetElementType();
					int elementSize = Marshal.SizeOf(elementType);
					ArrayList items = new ArrayList();
					// When no uint field comes before the array, count is 0 and the array is left
					// empty.
					for (int j = 0; j < count; j++)
					{
						object element = Marshal.PtrToStructure(current, elementType);
						items.Add(element);
						current = new IntPtr(current.ToInt64() + elementSize);
					}
					Array values = items.ToArray(elementType);
					field.SetValue(boxed, values, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
				}
				else
				{
					object value = Marshal.PtrToStructure(current, fieldType);
					field.SetValue(boxed, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
					if (fieldType == typeof(uint))
					{
						count = (uint)value;
					}
					int size = Marshal.SizeOf(fieldType);
					current = new IntPtr(current.ToInt64() + size);
				}
			}
			return (ValueType)boxed;
		}
	}
}
