/*
 * Replays metafile records that set the clip region, device-context settings, pens and arcs,
 * splitting the work between the native GDI device context from GetCache().Hdc() and the GDI+
 * canvas from GetCanvas(). Settings such as background mode, stretch mode and world transform go
 * straight to the native context. Text alignment and colors are stored in the cache, and pens go
 * into the cache's object table. Clip and arc geometry is converted from logical to device
 * coordinates before it reaches the canvas. Each drawing call is bracketed by setting and then
 * clearing the element context through RenderElements, so any clip, band or decoration runs found
 * for the drawn area apply only to that call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace LanriVia
{
	internal partial class ElementRenderer : CanvasBase
	{
		/// <summary>
		/// Builds a GDI+ clip region from the record's rectangles. If the record is shorter than
		/// its header, or carries no region data with mode Copy, the clip is reset to an infinite
		/// region. With no region data and any other mode, nothing changes. Otherwise every
		/// rectangle read is mapped to device space and unioned into one region, which is then
		/// combined with the canvas clip.
		/// </summary>
		private void PlayRecord(byte[] recordData, IntPtr recordPointer)
		{
			if (recordData == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 16));
			}
			Type headerType = typeof(RecordHeader);
			int headerSize = Marshal.SizeOf(headerType);
			// A record too short to hold a header leaves operation at Copy, so it falls through to
			// the full clip reset below.
			bool resetClip = recordData.Length < headerSize;
			PathOperation operation = PathOperation.Copy;
			if (!resetClip)
			{
				RecordHeader header = (RecordHeader)ReadStructure(recordPointer, headerType);
				if (header.RegionDataSize <= 0)
				{
					operation = (PathOperation)header.Mode;
					resetClip = true;
				}
				else
				{
					// The byte budget is four ints per rectangle, capped by the bytes left after
					// the header. For example, with a count of 3 the budget is 12 ints, and a
					// record cut short stops early instead of reading past its end.
					int rectangleCount = header.RegionData.Header.Count;
					int offset = headerSize;
					int dataLength = Math.Min(rectangleCount * CanvasBase.IntSize * 4, recordData.Length - offset);
					int rectangleSize = Marshal.SizeOf(typeof(FontBounds));
					// Starts empty so that the union holds only the record's rectangles.
					Region region = new Region(Rectangle.Empty);
					for (int position = 0; position < dataLength; position += rectangleSize)
					{
						// ReadRectangle moves offset forward by ref, and position counts the same
						// progress, in steps of the rectangle struct size, against the byte
						// budget.
						RectangleF rectangle = FontBounds.ToRectangleF(ReadRectangle(recordData, ref offset));
						rectangle = LogicalToDeviceRectangle(rectangle);
						region.Union(rectangle);
					}
					PathOperation mode = (PathOperation)header.Mode;
					// Copy becomes Replace. Every other mode is cast numerically to CombineMode,
					// so the two enums must share numeric values for those members.
					CombineMode combineMode = mode == PathOperation.Copy ? CombineMode.Replace : (CombineMode)mode;
					GetCanvas().SetClip(region, combineMode);
					region.Dispose();
				}
			}
			// Only the Copy mode resets the clip. An empty region with any other mode leaves the
			// current clip as it is.
			if (resetClip && operation == PathOperation.Copy)
			{
				// A parameterless Region is infinite, so replacing the clip with it removes all
				// clipping.
				Region infiniteRegion = new Region();
				GetCanvas().SetClip(infiniteRegion, CombineMode.Replace);
				infiniteRegion.Dispose();
			}
		}

		private void SetBackgroundMode(IntPtr recordPointer)
		{
			Type recordType = typeof(IntRecord);
			IntRecord record = (IntRecord)ReadStructure(recordPointer, recordType);
			// Goes to the native device context only. The GDI+ canvas keeps no copy of this value.
			GdiNative.SetBkMode(GetCache().Hdc(), record.Value);
		}

		private void SetTextAlignment(IntPtr recordPointer)
		{
			Type recordType = typeof(IntRecord);
			TextFlags2 alignment = (TextFlags2)((IntRecord)ReadStructure(recordPointer, recordType)).Value;
			// Kept in the cache, not set on the device context, so later text records read it from
			// there.
			GetCache().SetTextAlign(alignment);
		}

		private void SetTextColor(IntPtr recordPointer)
		{
			Type recordType = typeof(ColorRecord);
			// The record's color value is turned into a Color by ColorConverter.FromArgbValue and
			// stored in the cache for later text drawing.
			Color color = ColorConverter.FromArgbValue(((ColorRecord)ReadStructure(recordPointer, recordType)).Value);
			GetCache().SetTextColor(color);
		}

		private void SetBackgroundColor(IntPtr recordPointer)
		{
			Type recordType = typeof(ColorRecord);
			Color color = ColorConverter.FromArgbValue(((ColorRecord)ReadStructure(recordPointer, recordType)).Value);
			GetCache().SetBackColor(color);
		}

		private void SetWorldTransform(IntPtr recordPointer)
		{
			Type recordType = typeof(TransformRecord);
			TransformRecord record = (TransformRecord)ReadStructure(recordPointer, recordType);
			// GDI accepts SetWorldTransform only in advanced graphics mode, so the mode must be
			// switched before the call. CheckResult then reacts to a failed call.
			ApplyAdvancedGraphicsMode();
			CanvasBase.CheckResult(GdiNative.SetWorldTransform(GetCache().Hdc(), ref record.Transform));
		}

		/// <summary>
		/// Builds a GDI+ pen from a pen-creation record and stores it in the cache's object table
		/// under the record's ObjectIndex.
		/// </summary>
		private void ApplyPen2(IntPtr recordPointer)
		{
			Type recordType = typeof(PenRecord2);
			PenRecord2 record = (PenRecord2)ReadStructure(recordPointer, recordType);
			Pen pen = new Pen(ColorConverter.FromArgbValue(record.Pen.Color));
			Point penWidth = NativePoint.ToPoint(record.Pen.Width);
			// A zero width point gives a one-unit pen. Otherwise only the X part is used as the
			// width, converted to device units by ConvertWidth.
			if (!penWidth.IsEmpty)
			{
				pen.Width = ConvertWidth((float)penWidth.X);
			}
			else
			{
				pen.Width = 1f;
			}
			// Style 6 keeps the pen's default dash style. Any other value is cast numerically to
			// DashStyle.
			if (record.Pen.Style != 6u)
			{
				DashStyle dashStyle = (DashStyle)(int)record.Pen.Style;
				pen.DashStyle = dashStyle;
			}
			int objectIndex = record.ObjectIndex;
			GetCache().Cache().Store((object)pen, objectIndex);
		}

		/// <summary>
		/// Replays an angle-arc record, which draws a line from the current position to the arc's
		/// start and then the arc itself. With an open path the line and arc are added to the
		/// cache's clip path. Otherwise, when a stroke pen is set, each is drawn on the canvas.
		/// </summary>
		private void DrawPath(IntPtr recordPointer)
		{
			Type recordType = typeof(ArcRecord);
			ArcRecord record = (ArcRecord)ReadStructure(recordPointer, recordType);
			int radius = record.Radius;
			RectangleF bounds = RectangleF.Empty;
			// The arc's square bounding box has its center at Center. For example, center (100,50)
			// with radius 20 gives X 80, Y 30, width 40 and height 40.
			bounds.X = (float)(record.Center.X - radius);
			bounds.Y = (float)(record.Center.Y - radius);
			bounds.Width = (float)(2 * radius);
			bounds.Height = (float)(2 * radius);
			PointF startPoint = GetCache().CurrentPosition();
			// A sweep of 0 draws only the connecting line, which leaves the native current
			// position at the arc's start point. That position is read back as endPoint.
			CanvasBase.CheckResult(GdiNative.AngleArc(GetCache().Hdc(), record.Center.X, record.Center.Y, record.Radius, record.StartAngle, 0f));
			PointF endPoint = GetCache().CurrentPosition();
			// GDI measures these angles counterclockwise and GDI+ measures them clockwise in
			// device space, so both angles are negated.
			float startAngle = -record.StartAngle;
			float sweepAngle = -record.SweepAngle;
			bounds = LogicalToDeviceRectangle(bounds);
			startPoint = LogicalToDevicePoint(startPoint);
			endPoint = LogicalToDevicePoint(endPoint);
			if (GetCache().HasPath())
			{
				GetCache().ClipPath().AddLine(startPoint, endPoint);
				GetCache().ClipPath().AddArc(bounds, startAngle, sweepAngle);
			}
			else if (GetCache().StrokePen() != null)
			{
				// The bounding box of the connecting line. For example, start (10,40) and end
				// (30,20) give the area (10,20,20,20).
				PointF[] linePoints = new PointF[] { startPoint, endPoint };
				float left = float.MaxValue;
				float right = float.MinValue;
				float top = float.MaxValue;
				float bottom = float.MinValue;
				foreach (PointF point in linePoints)
				{
					if (point.Y < top)
					{
						top = point.Y;
					}
					if (point.X < left)
					{
						left = point.X;
					}
					if (point.Y > bottom)
					{
						bottom = point.Y;
					}
					if (point.X > right)
					{
						right = point.X;
					}
				}
				RectangleF area = new RectangleF(left, top, right - left, bottom - top);
				bool excluded = false;
				// Exclusion zones are tested in page coordinates, which is why the Y value is
				// shifted by GetOffsetY. A hit skips drawing the line but not the arc below.
				if (renderContext.GetExclusionZones().Count() > 0)
				{
					excluded = renderContext.GetExclusionZones().Intersects((double)area.X, (double)(renderContext.GetOffsetY() + area.Y), (double)area.Width, (double)area.Height);
				}
				if (!excluded)
				{
					if (clipEnabled)
					{
						// Clip regions are looked up by vertical span only: the top of the line
						// plus the offset, and the line's height.
						float lineTop = Math.Min(startPoint.Y, endPoint.Y);
						float lineHeight = Math.Abs(startPoint.Y - endPoint.Y);
						ClipRegion[] clipRegions = renderContext.GetClipRegions().Find((double)(renderContext.GetOffsetY() + lineTop), renderContext.GetPage().Id, (double)lineHeight);
						RenderElements(clipRegions);
					}
					if (renderContext.GetBandRuns().Count() > 0)
					{
						BandRun[] bandRuns = renderContext.GetBandRuns().Find(renderContext.GetPage().Id, (double)area.X, (double)(renderContext.GetOffsetY() + area.Y), (double)area.Width, (double)area.Height);
						RenderElements(bandRuns);
					}
					if (renderContext.GetDecorationRuns().Count() > 0)
					{
						DecorationRun[] decorationRuns = renderContext.GetDecorationRuns().Find(renderContext.GetPage().Id, (double)area.X, (double)(renderContext.GetOffsetY() + area.Y), (double)area.Width, (double)area.Height);
						RenderElements(decorationRuns);
					}
					// Drawn while the element context holds the runs found for this area. The
					// context is cleared right afterwards so it does not leak into the next
					// drawing call.
					GetCanvas().DrawLines(GetCache().StrokePen(), linePoints);
					if (clipEnabled)
					{
						RenderElements((ClipRegion[])null);
					}
					RenderElements((BandRun[])null);
					RenderElements((DecorationRun[])null);
				}
				// The arc is checked and drawn the same way as the line, using its full bounding
				// box as the area.
				area = bounds;
				excluded = false;
				if (renderContext.GetExclusionZones().Count() > 0)
				{
					excluded = renderContext.GetExclusionZones().Intersects((double)area.X, (double)(renderContext.GetOffsetY() + area.Y), (double)area.Width, (double)area.Height);
				}
				if (!excluded)
				{
					if (clipEnabled)
					{
						RectangleF arcBounds = bounds;
						ClipRegion[] clipRegions = renderContext.GetClipRegions().Find((double)(renderContext.GetOffsetY() + arcBounds.Y), renderContext.GetPage().Id, (double)arcBounds.Height);
						RenderElements(clipRegions);
					}
					if (renderContext.GetBandRuns().Count() > 0)
					{
						BandRun[] bandRuns = renderContext.GetBandRuns().Find(renderContext.GetPage().Id, (double)area.X, (double)(renderContext.GetOffsetY() + area.Y), (double)area.Width, (double)area.Height);
						RenderElements(bandRuns);
					}
					if (renderContext.GetDecorationRuns().Count() > 0)
					{
						DecorationRun[] decorationRuns = renderContext.GetDecorationRuns().Find(renderContext.GetPage().Id, (double)area.X, (double)(renderContext.GetOffsetY() + area.Y), (double)area.Width, (double)area.Height);
						RenderElements(decorationRuns);
					}
					GetCanvas().DrawArc(GetCache().StrokePen(), bounds, startAngle, sweepAngle);
					if (clipEnabled)
					{
						RenderElements((ClipRegion[])null);
					}
					RenderElements((BandRun[])null);
					RenderElements((DecorationRun[])null);
				}
			}
			// Replays the whole arc with its real sweep on the native context, so the GDI current
			// position ends at the arc's end for the records that follow.
			GdiNative.AngleArc(GetCache().Hdc(), record.Center.X, record.Center.Y, radius, record.StartAngle, record.SweepAngle);
		}
	}
}
