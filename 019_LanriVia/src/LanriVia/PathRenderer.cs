/*
 * Plays back metafile records onto a canvas that must be a BrushedImagePainter, turning record
 * data read from native memory into GDI+ paths, regions, fonts, brushes and bitmaps. Record
 * handlers read a structure from the record pointer, map its coordinates to device space, and pass
 * the geometry to PaintPath or PaintRegion. Those skip shapes whose device bounds hit a margin,
 * and wrap each draw between BeginOverlays and EndOverlays, so overlay items for those bounds are
 * set on the canvas for that one draw and then cleared. A shared CanvasState holds the position,
 * brush, pen, fill mode and the path being built. While HasClipPath reports true, PaintPath
 * appends to that path instead of drawing, and FillShapePath later fills and drops it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace LanriVia
{
	internal partial class PathRenderer : GraphicsCallbackBase
	{
		private MetafileType metafileType;

		private RenderContext renderContext;

		/// <summary>
		/// When true, BeginOverlays and EndOverlays also set and clear line items from the overlay;
		/// it is read from the context options in the constructor.
		/// </summary>
		private bool clipEnabled;

		private bool smoothEdges;

		/// <summary>
		/// State shared by every record handler; Dispose disposes it and sets it to null.
		/// </summary>
		private CanvasState canvasState = new CanvasState();

		private SizeF cachedSize = SizeF.Empty;

		private CanvasState CurrentState
		{
			get
			{
				return this.canvasState;
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException if Canvas is not a BrushedImagePainter; the
		/// returned Graphics' Transform is used to measure bounds in device units.
		/// </summary>
		private Graphics GetGraphics()
		{
			return ((BrushedImagePainter)this.Canvas).CurrentGraphics();
		}

		private void DrawLineSegments(TextFragment[] fragments)
		{
			((BrushedImagePainter)this.Canvas).SetLineItems(fragments);
		}

		private void DrawCurveSegments(TableCell[] cells)
		{
			((BrushedImagePainter)this.Canvas).SetTextItems(cells);
		}

		private void DrawFillSegments(TableColumn[] columns)
		{
			((BrushedImagePainter)this.Canvas).SetImageItems(columns);
		}

		private ValueType ReadStructure(IntPtr data, Type type)
		{
			// A null type throws before any memory is read.
			if (type == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

			return (ValueType)Marshal.PtrToStructure(data, type);
		}

		/// <summary>
		/// Reads a record whose last field is an array: the array is as long as the last unsigned field before it.
		/// </summary>
		private ValueType ReadStructureFields(IntPtr data, ValueType target)
		{
			// Fields are set on this boxed copy, because FieldInfo.SetValue on an unboxed struct
			// would only change a temporary copy; the box is what gets returned.
			object boxed = target;
			IntPtr current = data;
			// Holds the most recent uint field; if no uint precedes the array field, the array is
			// created empty.
			uint count = 0u;
			// The pointer walks the fields in the order reflection returns them, so that order
			// must match the native layout.
			foreach (FieldInfo field in target.GetType().GetFields())
			{
				Type fieldType = field.FieldType;
				if (fieldType.IsArray)
				{
					Type elementType = fieldType.GetElementType();
					int elementSize = Marshal.SizeOf(elementType);
					Array values = Array.CreateInstance(elementType, (int)count);
					for (int i = 0; i < count; i++)
					{
						values.SetValue(Marshal.PtrToStructure(current, elementType), i);
						// Each element moves the pointer by its marshalled size, e.g. three 8-byte
						// points advance it 24 bytes.
						current = new IntPtr(current.ToInt64() + elementSize);
					}
					field.SetValue(boxed, values);
				}
				else
				{
					object value = Marshal.PtrToStructure(current, fieldType);
					field.SetValue(boxed, value);
					// Only uint fields set the count, e.g. a bounds field, then a uint of 4, then
					// an array field reads 4 elements; int fields never do.
					if (fieldType == typeof(uint))
						count = (uint)value;
					current = new IntPtr(current.ToInt64() + Marshal.SizeOf(fieldType));
				}
			}
			return (ValueType)boxed;
		}

		private byte[] ReadRecordData(IntPtr data, int dataSize)
		{
			// A size of zero returns an empty array without touching data; a negative size throws
			// at allocation.
			byte[] bytes = new byte[dataSize];
			if (dataSize > 0)
				Marshal.Copy(data, bytes, 0, dataSize);
			return bytes;
		}

		private ushort[] BytesToUShorts(byte[] bytes)
		{
			// Bytes are paired little-endian, e.g. 0x34, 0x12 gives 0x1234; an odd trailing byte
			// is dropped.
			ushort[] result = new ushort[bytes.Length / 2];
			for (int i = 0; i < result.Length; i++)
				result[i] = (ushort)(bytes[2 * i] + (bytes[2 * i + 1] << 8));
			return result;
		}

		/// <summary>
		/// Makes a bitmap of a device-independent bitmap held in a record: its info header at bitmapInfo, its bits at bitsOffset.
		/// </summary>
		private Bitmap CreateBitmap(int bitsOffset, uint bitsSize, IntPtr record, IntPtr bitmapInfo, int usage)
		{
			NativeSectionA header = (NativeSectionA)this.ReadStructure(bitmapInfo, typeof(NativeSectionA));
			int colors = header.ClrUsed;
			// A header with ClrUsed 0 and 8 bits per pixel gets 256 palette entries; above 8 bits
			// it keeps 0.
			if (colors == 0 && header.BitCount <= 8)
				colors = 1 << header.BitCount;
			// Palette-index entries are 2 bytes, RGB entries 4 bytes.
			int colorSize = usage == (int)PaintKind.PalColors ? 2 : 4;
			// Compression 3 (bitfields) adds three 4-byte colour masks; e.g. a 40-byte header with
			// 256 RGB entries gives 40 + 1024 = 1064.
			int infoSize = header.Size + colors * colorSize + (header.Compression == 3 ? 12 : 0);
			byte[] bits = new byte[bitsSize];
			// Record offsets count from the record start, while the data pointer begins two ints
			// later, after the type and size fields, so two int sizes are subtracted.
			Marshal.Copy(new IntPtr(record.ToInt64() + bitsOffset - 2 * GraphicsCallbackBase.IntSize), bits, 0, bits.Length);
			byte[] info = new byte[infoSize];
			Marshal.Copy(bitmapInfo, info, 0, infoSize);
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			// Writes a 14-byte bitmap file header: the "BM" signature, total size, a zero reserved
			// field, and the offset to the bits; e.g. 1064 info bytes and 1000 bits give size 2078
			// and bit offset 1078.
			writer.Write((ushort)0x4D42);
			writer.Write(14 + infoSize + bits.Length);
			writer.Write(0);
			writer.Write(14 + infoSize);
			writer.Write(info);
			writer.Write(bits);
			writer.Flush();
			stream.Position = 0;
			try
			{
				return new Bitmap(stream);
			}
			catch (ArgumentException)
			{
				// When GDI+ rejects the built stream, null is returned and callers skip the
				// bitmap.
				return null;
			}
		}

		private bool IsExcluded(RectangleF bounds)
		{
			// True only when margins exist and the bounds, shifted down by the context's vertical
			// offset, hit one of them.
			return this.renderContext.GetMargins().Count() > 0
				&& this.renderContext.GetMargins().HitTest(bounds.X, this.renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
		}

		private void BeginOverlays(RectangleF bounds)
		{
			// Overlay lookups use the same vertical shift and the current page, so only items
			// touching this draw's area are handed to the canvas.
			if (this.clipEnabled)
				this.DrawLineSegments(this.renderContext.GetOverlay().Find(this.renderContext.GetVerticalOffset() + bounds.Y, this.renderContext.GetCurrentPage(), bounds.Height));
			if (this.renderContext.GetWatermark().Count > 0)
				this.DrawCurveSegments(this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), bounds.X, this.renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height));
			if (this.renderContext.GetBorder().Count > 0)
				this.DrawFillSegments(this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), bounds.X, this.renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height));
		}

		private void EndOverlays()
		{
			if (this.clipEnabled)
				this.DrawLineSegments((TextFragment[])null);
			// Curve and fill items are cleared even when BeginOverlays did not set them, so none
			// carry over to the next draw.
			this.DrawCurveSegments((TableCell[])null);
			this.DrawFillSegments((TableColumn[])null);
		}

		/// <summary>
		/// Adds a path to the path being built, or fills and strokes it with the selected brush and pen.
		/// </summary>
		private void PaintPath(GraphicsPath path, bool fill)
		{
			// While a path bracket is open, geometry is collected rather than drawn.
			if (this.CurrentState.HasClipPath())
			{
				this.CurrentState.ClipPath().AddPath(path, false);
				return;
			}
			RectangleF bounds = path.GetBounds(this.GetGraphics().Transform);
			if (this.IsExcluded(bounds))
				return;
			this.BeginOverlays(bounds);
			// Filling needs the fill flag, a brush and GetIsDrawn; the stroke below ignores
			// GetIsDrawn.
			if (fill && this.CurrentState.FillBrush() != null && this.renderContext.GetIsDrawn())
				this.Canvas.FillPath(this.CurrentState.FillBrush(), path);
			if (this.CurrentState.StrokePen() != null)
				this.Canvas.DrawPathOutline(this.CurrentState.StrokePen(), path);
			this.EndOverlays();
		}

		private void PaintRegion(Region region, Brush brush)
		{
			// Bounds are computed before the brush check, so a null brush still costs a bounds
			// call but draws nothing.
			RectangleF bounds = region.GetBounds(this.GetGraphics());
			if (brush == null || this.IsExcluded(bounds))
				return;
			this.BeginOverlays(bounds);
			this.Canvas.FillRegion(brush, region);
			this.EndOverlays();
		}

		private Region ReadRegion(byte[] data, int offset, int rectangleCount)
		{
			Region region = new Region(Rectangle.Empty);
			// Reads at most count rectangles of four ints, capped by the bytes left; e.g. 3
			// rectangles with 100 bytes remaining reads 48 bytes.
			int length = Math.Min(rectangleCount * GraphicsCallbackBase.IntSize * 4, data.Length - offset);
			int read = 0;
			int rectSize = Marshal.SizeOf(typeof(Geometry));
			while (read < length)
			{
				region.Union(this.ToDeviceRectangle(Geometry.ToRectangleF(this.ReadNativeRect(data, ref offset))));
				// read grows by the Geometry size while ReadNativeRect advances offset; the loop
				// relies on the two sizes agreeing.
				read += rectSize;
			}
			return region;
		}

		private void PaintBeziers(PointF[] points, bool fromCurrentPosition)
		{
			if (fromCurrentPosition)
			{
				// The current position is prepended and then moved to the last point, converted
				// back out of device space.
				points = this.PrependCurrentPoint(points);
				if (points.Length > 1)
					this.CurrentState.SetPosition(this.FromDevicePoint(points[points.Length - 1]));
			}
			// A cubic Bezier needs a start point plus three per segment, so fewer than four points
			// are dropped.
			if (points.Length < 4)
				return;
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddBeziers(points);
				this.PaintPath(path, false);
			}
		}

		/// <summary>
		/// Inverts ToDevicePoint as a linear map without rotation: the device origin is subtracted
		/// and the result divided by the scale measured over 1000 units. E.g. origin at (10,20) and
		/// 1000 mapping to 500 gives scale 0.5, so (60,20) becomes (100,0); a zero scale yields 0.
		/// </summary>
		private PointF FromDevicePoint(PointF value)
		{
			PointF origin = this.ToDevicePoint(PointF.Empty);
			float scaleX = this.ToDeviceWidth(1000f) / 1000f;
			float scaleY = this.ToDeviceHeight(1000f) / 1000f;
			return new PointF(scaleX == 0f ? 0f : (value.X - origin.X) / scaleX, scaleY == 0f ? 0f : (value.Y - origin.Y) / scaleY);
		}

		private void ProcessEmfRecord(IntPtr data, bool unicode)
		{
			this.RenderText(data, unicode);
		}

		private void PlayPolyBezier(IntPtr data)
		{
			// Reads a record with 32-bit points, drawn from its first point without touching the
			// current position.
			BezierSegment segment = (BezierSegment)this.ReadStructureFields(data, default(BezierSegment));
			this.PaintBeziers(this.ConvertNativePointArray(segment.Points), false);
		}

		private void PlayPolyBezier16(IntPtr data)
		{
			// Same as PlayPolyBezier but with 16-bit points.
			FlatBezierSegment segment = (FlatBezierSegment)this.ReadStructureFields(data, default(FlatBezierSegment));
			this.PaintBeziers(this.ConvertPointFArray(segment.Points), false);
		}

		private void EmitPathSegments(IntPtr data)
		{
			BezierSegment segment = (BezierSegment)this.ReadStructureFields(data, default(BezierSegment));
			// Like PlayPolyBezier, but the curve starts at and updates the current position.
			this.PaintBeziers(this.ConvertNativePointArray(segment.Points), true);
		}

		private void EmitFlattenedPath(IntPtr data)
		{
			FlatBezierSegment segment = (FlatBezierSegment)this.ReadStructureFields(data, default(FlatBezierSegment));
			this.PaintBeziers(this.ConvertPointFArray(segment.Points), true);
		}

		private void ProcessPathRecord(IntPtr data)
		{
			PixelRecord record = (PixelRecord)this.ReadStructure(data, typeof(PixelRecord));
			PointF point = this.ToDevicePoint(DevicePoint.ToPointF(record.Point));
			// The pixel is painted as a 1×1 device rectangle in the record's packed colour.
			RectangleF bounds = new RectangleF(point.X, point.Y, 1f, 1f);
			if (this.IsExcluded(bounds))
				return;
			this.BeginOverlays(bounds);
			using (Brush brush = new SolidBrush(ColorUtil.FromPackedArgb(record.Color)))
			{
				this.Canvas.FillRectangle(brush, bounds);
			}
			this.EndOverlays();
		}

		private void SetStretchMode(IntPtr data)
		{
			BackgroundModeRecord record = (BackgroundModeRecord)this.ReadStructure(data, typeof(BackgroundModeRecord));
			// The mode goes straight to the native device context held by the state.
			GdiNative.SetStretchBltMode(this.CurrentState.Hdc(), record.Mode);
		}

		private void SetLayoutMode(IntPtr data)
		{
			BackgroundModeRecord record = (BackgroundModeRecord)this.ReadStructure(data, typeof(BackgroundModeRecord));
			GdiNative.SetLayout(this.CurrentState.Hdc(), record.Mode);
		}

		private void SetPaintStyle(IntPtr data)
		{
			BackgroundModeRecord record = (BackgroundModeRecord)this.ReadStructure(data, typeof(BackgroundModeRecord));
			// The record's mode value is stored as an arc direction.
			this.CurrentState.SetArcDirection((ArcDirection)record.Mode);
		}

		private void SetClipBounds(IntPtr data)
		{
			ElementInfo record = (ElementInfo)this.ReadStructure(data, typeof(ElementInfo));
			// The rectangle is truncated to whole device units before being excluded from the
			// canvas clip.
			this.Canvas.ExcludeRectangle(Rectangle.Truncate(this.ToDeviceRectangle(Geometry.ToRectangleF(record.Bounds))));
		}

		private void SetRegionBounds(IntPtr data)
		{
			ElementInfo record = (ElementInfo)this.ReadStructure(data, typeof(ElementInfo));
			this.Canvas.IntersectRectangle(this.ToDeviceRectangle(Geometry.ToRectangleF(record.Bounds)));
		}

		private void DrawPathSegments(IntPtr data, bool fromCurrentPosition)
		{
			ShapeGeometry record = (ShapeGeometry)this.ReadStructure(data, typeof(ShapeGeometry));
			RectangleF rect = this.ToDeviceRectangle(Geometry.ToRectangleF(record.Bounds));
			// Start and end angles are measured around the centre of the bounding rectangle.
			float cx = (rect.Left + rect.Right) / 2f;
			float cy = (rect.Top + rect.Bottom) / 2f;
			PointF start = this.ToDevicePoint(DevicePoint.ToPointF(record.Start));
			PointF end = this.ToDevicePoint(DevicePoint.ToPointF(record.End));
			float startAngle = this.ComputeAngle(cx, cy, start.X, start.Y);
			float sweepAngle = this.ComputeAngle(cx, cy, end.X, end.Y) - startAngle;
			// The sweep is forced negative: start 90, end 30 gives -60; start 30, end 90 gives 60,
			// then -300; equal angles give -360, a full ellipse.
			if (!(sweepAngle < 0f))
				sweepAngle -= 360f;
			using (GraphicsPath path = new GraphicsPath())
			{
				if (fromCurrentPosition)
					path.AddLine(this.ToDevicePoint(this.CurrentState.GetPosition()), start);
				path.AddArc(rect, startAngle, sweepAngle);
				// After the optional joining line and the arc, the current position moves to the
				// arc's last point.
				if (fromCurrentPosition)
				{
					PointF[] points = path.PathPoints;
					this.CurrentState.SetPosition(this.FromDevicePoint(points[points.Length - 1]));
				}
				this.PaintPath(path, false);
			}
		}

		private void ReadPathData(byte[] data, bool fourBytes)
		{
			if (data == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

			int offset = 0;
			// The bounds rectangle is skipped; only the point count, points and type bytes are
			// used.
			this.ReadNativeRect(data, ref offset);
			int count = BitConverter.ToInt32(data, offset);
			offset += GraphicsCallbackBase.IntSize;
			// fourBytes is passed on to choose the point width.
			Point[] points = this.ReadPointArray(data, count, ref offset, fourBytes);
			byte[] types = new byte[points.Length];
			// Stops if the data runs out; remaining types stay 0, the start-point type.
			for (int i = 0; i < points.Length && offset + i < data.Length; i++)
			{
				byte kind = data[offset + i];
				// Bits 1–2 choose the type: 4 is Bezier, 2 is line, 0 or 6 is start; bit 0 closes
				// the figure, e.g. 5 becomes Bezier with CloseSubpath.
				PathPointType type = (kind & 6) == 4 ? PathPointType.Bezier : ((kind & 6) == 2 ? PathPointType.Line : PathPointType.Start);
				if ((kind & 1) != 0)
					type |= PathPointType.CloseSubpath;
				types[i] = (byte)type;
			}
			PointF[] pointsF = Array.ConvertAll(points, p => (PointF)p);
			using (GraphicsPath path = new GraphicsPath(pointsF, types, this.CurrentState.GetPolyFillMode()))
			{
				this.PaintPath(path, false);
			}
		}

		private void ClosePathFigures(IntPtr data)
		{
			// Closes the current figure of the path being built; nothing happens without one.
			if (this.CurrentState.ClipPath() != null)
				this.CurrentState.ClipPath().CloseFigure();
		}

		private void FillShapePath(IntPtr data)
		{
			_ = (PathObject)this.ReadStructure(data, typeof(PathObject));
			GraphicsPath path = this.CurrentState.ClipPath();
			// Fills only a finished path (bracket closed) when a fill brush is selected; figures
			// are closed and the current fill mode applied first.
			if (path != null && !this.CurrentState.HasClipPath() && this.CurrentState.FillBrush() != null)
			{
				path.CloseAllFigures();
				path.FillMode = this.CurrentState.GetPolyFillMode();
				RectangleF bounds = path.GetBounds(this.GetGraphics().Transform);
				if (!this.IsExcluded(bounds))
				{
					this.BeginOverlays(bounds);
					if (this.renderContext.GetIsDrawn())
						this.Canvas.FillPath(this.CurrentState.FillBrush(), path);
					this.EndOverlays();
				}
			}
			// The path is dropped whether or not it was filled, so each built path is filled at
			// most once.
			this.CurrentState.SetClipPath((GraphicsPath)null);
		}

		private void FlattenPath(IntPtr data)
		{
			// Replaces curves in the path being built with line segments.
			if (this.CurrentState.ClipPath() != null)
				this.CurrentState.ClipPath().Flatten();
		}

		private void WidenPath(IntPtr data)
		{
			// Widening needs both a built path and a pen, whose outline replaces the path.
			if (this.CurrentState.ClipPath() != null && this.CurrentState.StrokePen() != null)
				this.CurrentState.ClipPath().Widen(this.CurrentState.StrokePen());
		}

		private void ReadRegionData(byte[] data, IntPtr record)
		{
			RegionFillRecord header = (RegionFillRecord)this.ReadStructure(record, typeof(RegionFillRecord));
			// Rectangles start right after the fixed record header; the brush comes from the
			// object cache by index, and a missing or non-brush entry gives null, so nothing is
			// drawn.
			using (Region region = this.ReadRegion(data, Marshal.SizeOf(typeof(RegionFillRecord)), header.RegionData.Header.Count))
			{
				this.PaintRegion(region, this.CurrentState.Cache().Fetch((int)header.BrushIndex) as Brush);
			}
		}

		private void ReadClipData(byte[] data, IntPtr record)
		{
			RegionPaintRecord header = (RegionPaintRecord)this.ReadStructure(record, typeof(RegionPaintRecord));
			using (Region region = this.ReadRegion(data, Marshal.SizeOf(typeof(RegionPaintRecord)), header.RegionData.Header.Count))
			{
				// Uses the currently selected fill brush and draws only when the context reports
				// GetIsDrawn.
				if (this.renderContext.GetIsDrawn())
					this.PaintRegion(region, this.CurrentState.FillBrush());
			}
		}

		private void CreateFontRecord(IntPtr data)
		{
			FontCreateRecord record = (FontCreateRecord)this.ReadStructure(data, typeof(FontCreateRecord));
			float size = this.ToPoints(record.LogFont.Height);
			// A non-positive size skips creation, leaving the cache slot unchanged.
			if (size <= 0f)
				return;
			FontStyle style = FontStyle.Regular;
			if (record.LogFont.Italic != 0)
				style |= FontStyle.Italic;
			if (record.LogFont.Underline != 0)
				style |= FontStyle.Underline;
			if (record.LogFont.StrikeOut != 0)
				style |= FontStyle.Strikeout;
			// Only weights above 600 count as bold, so 700 is bold while 600 stays regular.
			if (record.LogFont.Weight > 600)
				style |= FontStyle.Bold;
			Font font = new Font(record.LogFont.FaceName, size, style);
			this.CurrentState.Cache().SetItem(font, (int)record.ObjectIndex);
		}

		private void DrawBitmapRecord(IntPtr data)
		{
			PatternBrushRecord record = (PatternBrushRecord)this.ReadStructure(data, typeof(PatternBrushRecord));
			// The info offset counts from the record start, so it is adjusted by two int sizes as
			// in CreateBitmap.
			IntPtr bitmapInfo = new IntPtr(data.ToInt64() + (int)record.OffBmi - 2 * GraphicsCallbackBase.IntSize);
			Bitmap bitmap = this.CreateBitmap((int)record.OffBits, record.CbBits, data, bitmapInfo, (int)record.Usage);
			// If the bitmap cannot be built, the cache slot is left unset.
			if (bitmap != null)
				this.CurrentState.Cache().SetItem(new TextureBrush(bitmap), (int)record.ObjectIndex);
		}

		private void PlayAlphaBlend(IntPtr data)
		{
			NativeImageRecord record = (NativeImageRecord)this.ReadStructure(data, typeof(NativeImageRecord));
			IntPtr bitmapInfo = new IntPtr(data.ToInt64() + record.OffBmiSrc - 2 * GraphicsCallbackBase.IntSize);
			// Both rectangles are mapped to device space and truncated before the image region is
			// drawn.
			Rectangle source = Rectangle.Truncate(this.ToDeviceRectangle(new Rectangle(record.XSrc, record.YSrc, record.CxSrc, record.CySrc)));
			Rectangle destination = Rectangle.Truncate(this.ToDeviceRectangle(new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest)));
			this.DrawImageRegion(record.OffBitsSrc, record.CbBitsSrc, data, bitmapInfo, destination, source, record.UsageSrc, record.RasterOp);
		}

		public PathRenderer(MetafileType metafileType, RenderContext renderContext)
		{
			this.metafileType = metafileType;
			this.renderContext = renderContext;
			// Both settings stay false when the context or its options are null.
			if (renderContext != null && renderContext.GetOptions() != null)
			{
				this.clipEnabled = renderContext.GetOptions().ClipEnabled;
				this.smoothEdges = renderContext.GetOptions().SmoothEdges;
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			if (this.canvasState != null)
			{
				this.canvasState.Dispose();
				// Set to null so a second Dispose skips it.
				this.canvasState = null;
			}
		}

		protected override Graphics.EnumerateMetafileProc CreateMetafileProc()
		{
			// Every enumerated record is handed to PlayRecord.
			return new Graphics.EnumerateMetafileProc(this.PlayRecord);
		}
	}
}
