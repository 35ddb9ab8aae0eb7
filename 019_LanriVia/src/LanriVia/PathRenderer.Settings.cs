/*
 * Replays state and clip records from a recorded drawing. Each method reads a fixed-layout record
 * from a native pointer with ReadStructure, converts coordinates to device units, and then updates
 * CurrentState and its device context or draws onto Canvas. Clip records union their rectangles
 * into a Region that is applied through Canvas. The arc method wraps its lead-in line and its arc
 * each in the overlay bracket used by the rectangle methods, passing fragments before the draw and
 * null after it. Several methods also call into the native device context so that its position and
 * transform follow the replayed records.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class PathRenderer : GraphicsCallbackBase
	{
		private void ParseRecord(byte[] data, IntPtr record)
		{
			if (data == null)
			{
				// A null buffer throws before any change is made to the clip.
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\t\x02刂亄䉆崈Ԋ嬌䁎崐敒桔", 14));
			}
			Type type = typeof(RecordHeader);
			int headerSize = Marshal.SizeOf(type);
			CombineKind combineKind = CombineKind.Copy;
			// A buffer shorter than the header leaves combineKind at Copy, so control falls
			// through to the clip reset below.
			if (data.Length >= headerSize)
			{
				RecordHeader header = (RecordHeader)this.ReadStructure(record, type);
				if (header.RegionDataSize > 0)
				{
					int offset = headerSize;
					// The region payload holds Count rectangles of four ints each, clamped to the
					// bytes left after the header. With Count 3 and IntSize 4 that is 48 bytes,
					// but a 40-byte remainder limits it to 40.
					int length = Math.Min(header.RegionData.Header.Count * GraphicsCallbackBase.IntSize * 4, data.Length - offset);
					int rectSize = Marshal.SizeOf(typeof(Geometry));
					// Starting from an empty rectangle makes the region exactly the union of the
					// recorded rectangles.
					Region region = new Region(Rectangle.Empty);
					int read = 0;
					while (read < length)
					{
						// ReadNativeRect advances offset by ref, so each pass reads the next
						// rectangle.
						RectangleF rect = Geometry.ToRectangleF(this.ReadNativeRect(data, ref offset));
						rect = this.ToDeviceRectangle(rect);
						region.Union(rect);
						read += rectSize;
					}
					CombineKind mode = (CombineKind)header.Mode;
					CombineMode combineMode;
					// Copy is mapped to Replace, and any other mode value is cast straight to
					// CombineMode.
					if (mode != CombineKind.Copy)
					{
						combineMode = (CombineMode)mode;
					}
					else
					{
						combineMode = CombineMode.Replace;
					}
					this.Canvas.ClipToRegion(region, combineMode);
					region.Dispose();
					return;
				}
				// With no region data the mode alone decides, and only Copy resets the clip.
				combineKind = (CombineKind)header.Mode;
			}
			if (combineKind == CombineKind.Copy)
			{
				// A parameterless Region is infinite, so replacing the clip with it removes
				// clipping.
				Region emptyRegion = new Region();
				this.Canvas.ClipToRegion(emptyRegion, CombineMode.Replace);
				emptyRegion.Dispose();
			}
		}

		private void ApplyBackgroundMode(IntPtr recordPtr)
		{
			Type type = typeof(BackgroundModeRecord);
			BackgroundModeRecord record = (BackgroundModeRecord)this.ReadStructure(recordPtr, type);
			// The mode goes straight to the device context and is not kept in CurrentState.
			GdiNative.SetBkMode(this.CurrentState.Hdc(), record.Mode);
		}

		private void ApplyBrush(IntPtr recordPtr)
		{
			Type type = typeof(BackgroundModeRecord);
			BrushRecord alignment = (BrushRecord)((BackgroundModeRecord)this.ReadStructure(recordPtr, type)).Mode;
			this.CurrentState.SetTextAlignment(alignment);
		}

		private void ApplyTextColor(IntPtr recordPtr)
		{
			Type type = typeof(ColorRecord);
			Color color = ColorUtil.FromPackedArgb(((ColorRecord)this.ReadStructure(recordPtr, type)).Color);
			this.CurrentState.SetTextColor(color);
		}

		private void ApplyBackgroundColor(IntPtr recordPtr)
		{
			Type type = typeof(ColorRecord);
			Color color = ColorUtil.FromPackedArgb(((ColorRecord)this.ReadStructure(recordPtr, type)).Color);
			this.CurrentState.SetBackgroundColor(color);
		}

		private void ApplyWorldTransform(IntPtr recordPtr)
		{
			Type type = typeof(TransformRecord);
			TransformRecord record = (TransformRecord)this.ReadStructure(recordPtr, type);
			// SetWorldTransform only takes effect in the advanced graphics mode, so that mode is
			// set first. The call's result goes to CheckResult.
			this.EnsureGraphicsModeAdvanced();
			GraphicsCallbackBase.CheckResult(GdiNative.SetWorldTransform(this.CurrentState.Hdc(), ref record.Transform));
		}

		private void ApplyPen(IntPtr recordPtr)
		{
			Type type = typeof(PenRecord);
			PenRecord record = (PenRecord)this.ReadStructure(recordPtr, type);
			Pen pen = new Pen(ColorUtil.FromPackedArgb(record.Pen.Color));
			Point width = DevicePoint.ToPoint(record.Pen.Width);
			// A zero width maps to a 1-pixel pen. Otherwise only the X component is scaled to
			// device width.
			if (width.IsEmpty)
			{
				pen.Width = 1f;
			}
			else
			{
				pen.Width = this.ToDeviceWidth((float)width.X);
			}
			// Style 6 keeps the pen's default solid dash style, and other values are cast directly
			// to DashStyle.
			if (record.Pen.Style != 6U)
			{
				pen.DashStyle = (DashStyle)(int)record.Pen.Style;
			}
			// The pen is stored in the object cache under the record's own object index rather
			// than applied to the state.
			this.CurrentState.Cache().SetItem(pen, (int)record.ObjectIndex);
		}

		private void DrawPathRecord(IntPtr recordPtr)
		{
			Type type = typeof(ArcRecord);
			ArcRecord record = (ArcRecord)this.ReadStructure(recordPtr, type);
			// The arc's bounding box is the square of side 2r around the center. A center of
			// (50,40) with radius 10 gives (40,30,20,20).
			int radius = record.Radius;
			RectangleF empty = RectangleF.Empty;
			empty.X = (float)(record.Center.X - radius);
			empty.Y = (float)(record.Center.Y - radius);
			empty.Width = (float)(2 * radius);
			empty.Height = (float)(2 * radius);
			PointF startPoint = this.CurrentState.GetPosition();
			// With a sweep of 0, AngleArc only draws the line from the current position to the arc
			// start and moves the position there. The positions read before and after are
			// therefore the ends of that lead-in line.
			GraphicsCallbackBase.CheckResult(GdiNative.AngleArc(this.CurrentState.Hdc(), record.Center.X, record.Center.Y, record.Radius, record.StartAngle, 0f));
			PointF endPoint = this.CurrentState.GetPosition();
			// GDI angles run counterclockwise while GDI+ angles run clockwise with Y pointing
			// down, so both angles are negated.
			float startAngle = -record.StartAngle;
			float sweepAngle = -record.SweepAngle;
			empty = this.ToDeviceRectangle(empty);
			startPoint = this.ToDevicePoint(startPoint);
			endPoint = this.ToDevicePoint(endPoint);
			if (this.CurrentState.HasClipPath())
			{
				// In a clip path the lead-in line and the arc are appended in order so they join
				// as one figure.
				this.CurrentState.ClipPath().AddLine(startPoint, endPoint);
				this.CurrentState.ClipPath().AddArc(empty, startAngle, sweepAngle);
			}
			else if (this.CurrentState.StrokePen() != null)
			{
				PointF[] line = new PointF[]
				{
					startPoint,
					endPoint
				};
				// The loop computes the bounding box of the two line points. A start of (10,50)
				// and an end of (30,20) give (10,20,20,30).
				float minX = float.MaxValue;
				float maxX = float.MinValue;
				float minY = float.MaxValue;
				float maxY = float.MinValue;
				for (int i = 0; i < line.Length; i++)
				{
					PointF point = line[i];
					if (point.Y < minY)
					{
						minY = point.Y;
					}
					if (point.X < minX)
					{
						minX = point.X;
					}
					if (point.Y > maxY)
					{
						maxY = point.Y;
					}
					if (point.X > maxX)
					{
						maxX = point.X;
					}
				}
				RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
				bool hidden = false;
				if (this.renderContext.GetMargins().Count() > 0)
				{
					hidden = this.renderContext.GetMargins().HitTest((double)bounds.X, (double)(this.renderContext.GetVerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				}
				if (!hidden)
				{
					if (this.clipEnabled)
					{
						// The overlay text lookup uses only the line's vertical span, from its
						// higher end down over the height difference.
						float top = Math.Min(startPoint.Y, endPoint.Y);
						float height = Math.Abs(startPoint.Y - endPoint.Y);
						TextFragment[] fragments = this.renderContext.GetOverlay().Find((double)(this.renderContext.GetVerticalOffset() + top), this.renderContext.GetCurrentPage(), (double)height);
						this.DrawLineSegments(fragments);
					}
					if (this.renderContext.GetWatermark().Count > 0)
					{
						TableCell[] cells = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), (double)bounds.X, (double)(this.renderContext.GetVerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
						this.DrawCurveSegments(cells);
					}
					if (this.renderContext.GetBorder().Count > 0)
					{
						TableColumn[] columns = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), (double)bounds.X, (double)(this.renderContext.GetVerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
						this.DrawFillSegments(columns);
					}
					this.Canvas.DrawPolyline(this.CurrentState.StrokePen(), line);
					if (this.clipEnabled)
					{
						this.DrawLineSegments(null);
					}
					this.DrawCurveSegments(null);
					this.DrawFillSegments(null);
				}
				// The arc is then tested and drawn separately against its own square bounds,
				// inside its own overlay bracket.
				bounds = empty;
				hidden = false;
				if (this.renderContext.GetMargins().Count() > 0)
				{
					hidden = this.renderContext.GetMargins().HitTest((double)bounds.X, (double)(this.renderContext.GetVerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				}
				if (!hidden)
				{
					if (this.clipEnabled)
					{
						RectangleF arcBounds = empty;
						TextFragment[] fragments = this.renderContext.GetOverlay().Find((double)(this.renderContext.GetVerticalOffset() + arcBounds.Y), this.renderContext.GetCurrentPage(), (double)arcBounds.Height);
						this.DrawLineSegments(fragments);
					}
					if (this.renderContext.GetWatermark().Count > 0)
					{
						TableCell[] cells = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), (double)bounds.X, (double)(this.renderContext.GetVerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
						this.DrawCurveSegments(cells);
					}
					if (this.renderContext.GetBorder().Count > 0)
					{
						TableColumn[] columns = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), (double)bounds.X, (double)(this.renderContext.GetVerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
						this.DrawFillSegments(columns);
					}
					this.Canvas.DrawArc(this.CurrentState.StrokePen(), empty, startAngle, sweepAngle);
					if (this.clipEnabled)
					{
						this.DrawLineSegments(null);
					}
					this.DrawCurveSegments(null);
					this.DrawFillSegments(null);
				}
			}
			// The final call with the real sweep moves the device context's current position to
			// the arc's end. It runs in every branch, even when nothing was drawn or the arc went
			// into the clip path.
			GdiNative.AngleArc(this.CurrentState.Hdc(), record.Center.X, record.Center.Y, radius, record.StartAngle, record.SweepAngle);
		}
	}
}
