/*
 * Plays back path and bitmap records, reading each record's structure from an unmanaged pointer.
 * The two path handlers work on the path held in the current state. When its transformed bounds do
 * not hit a margin region, they draw overlay, watermark and border segments around the managed
 * fill and outline, then call the same draw methods again with null. The native GDI path call and
 * the clearing of the stored path happen whether or not anything was drawn. The three image
 * handlers find the bitmap header inside the record, convert the rectangles to device space and
 * hand everything to DrawImageRegion.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class PathRenderer : GraphicsCallbackBase
	{
		private void FillAndStrokePath(IntPtr recordPtr)
		{
			_ = (PathObject)this.ReadStructure(recordPtr, typeof(PathObject));
			// Managed drawing needs a stored path and HasClipPath reporting false; otherwise
			// control goes straight to the native call below.
			if (this.CurrentState.ClipPath() != null && !this.CurrentState.HasClipPath())
			{
				// Closing every figure makes open subpaths fill as closed shapes. The fill mode is
				// copied from the state so alternate or winding filling matches the recorded
				// setting.
				this.CurrentState.ClipPath().CloseAllFigures();
				this.CurrentState.ClipPath().FillMode = this.CurrentState.GetPolyFillMode();
				// Bounds are taken under the Graphics transform. The vertical offset is added to Y
				// before every lookup, so a path at Y 40 with an offset of 1000 is tested at 1040.
				RectangleF boundsF = this.CurrentState.ClipPath().GetBounds(this.GetGraphics().Transform);
				bool excluded = false;
				// HitTest is only consulted when margins exist; with none, excluded stays false
				// and the path is drawn.
				if (this.renderContext.GetMargins().Count() > 0)
				{
					excluded = this.renderContext.GetMargins().HitTest((double)boundsF.X, (double)(this.renderContext.GetVerticalOffset() + boundsF.Y), (double)boundsF.Width, (double)boundsF.Height);
				}
				if (!excluded)
				{
					if (this.clipEnabled)
					{
						RectangleF bounds = this.CurrentState.ClipPath().GetBounds(this.GetGraphics().Transform);
						// The overlay lookup uses only the vertical band (offset Y and height) and
						// the current page, not X or width.
						TextFragment[] fragments = this.renderContext.GetOverlay().Find((double)(this.renderContext.GetVerticalOffset() + bounds.Y), this.renderContext.GetCurrentPage(), (double)bounds.Height);
						this.DrawLineSegments(fragments);
					}
					if (this.renderContext.GetWatermark().Count > 0)
					{
						// Watermark and border lookups filter by page and by the full offset
						// rectangle.
						TableCell[] cells = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), (double)boundsF.X, (double)(this.renderContext.GetVerticalOffset() + boundsF.Y), (double)boundsF.Width, (double)boundsF.Height);
						this.DrawCurveSegments(cells);
					}
					if (this.renderContext.GetBorder().Count > 0)
					{
						TableColumn[] columns = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), (double)boundsF.X, (double)(this.renderContext.GetVerticalOffset() + boundsF.Y), (double)boundsF.Width, (double)boundsF.Height);
						this.DrawFillSegments(columns);
					}
					// The fill also depends on GetIsDrawn, but the outline below depends only on a
					// pen being set.
					if (this.CurrentState.FillBrush() != null && this.renderContext.GetIsDrawn())
					{
						this.Canvas.FillPath(this.CurrentState.FillBrush(), this.CurrentState.ClipPath());
					}
					if (this.CurrentState.StrokePen() != null)
					{
						this.Canvas.DrawPathOutline(this.CurrentState.StrokePen(), this.CurrentState.ClipPath());
					}
					// After the path is drawn, each segment method is called again with null. The
					// line-segment call keeps the same clipEnabled guard as its earlier
					// counterpart.
					if (this.clipEnabled)
					{
						this.DrawLineSegments((TextFragment[])null);
					}
					this.DrawCurveSegments((TableCell[])null);
					this.DrawFillSegments((TableColumn[])null);
				}
			}
			// This runs outside the checks above, so the device context still receives
			// stroke-and-fill even for an excluded path. Clearing the path afterwards means the
			// next record starts without one.
			GdiNative.StrokeAndFillPath(this.CurrentState.Hdc());
			this.CurrentState.SetClipPath((GraphicsPath)null);
		}

		private void StrokeOnlyPath(IntPtr recordPtr)
		{
			_ = (PathObject)this.ReadStructure(recordPtr, typeof(PathObject));
			// A pen is required here as well, since there is no fill step. Figures are not closed,
			// so open subpaths stay open in the outline.
			if (this.CurrentState.ClipPath() != null && !this.CurrentState.HasClipPath() && this.CurrentState.StrokePen() != null)
			{
				this.CurrentState.ClipPath().FillMode = this.CurrentState.GetPolyFillMode();
				RectangleF boundsF = this.CurrentState.ClipPath().GetBounds(this.GetGraphics().Transform);
				bool excluded = false;
				if (this.renderContext.GetMargins().Count() > 0)
				{
					excluded = this.renderContext.GetMargins().HitTest((double)boundsF.X, (double)(this.renderContext.GetVerticalOffset() + boundsF.Y), (double)boundsF.Width, (double)boundsF.Height);
				}
				if (!excluded)
				{
					if (this.clipEnabled)
					{
						RectangleF bounds = this.CurrentState.ClipPath().GetBounds(this.GetGraphics().Transform);
						TextFragment[] fragments = this.renderContext.GetOverlay().Find((double)(this.renderContext.GetVerticalOffset() + bounds.Y), this.renderContext.GetCurrentPage(), (double)bounds.Height);
						this.DrawLineSegments(fragments);
					}
					if (this.renderContext.GetWatermark().Count > 0)
					{
						TableCell[] cells = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), (double)boundsF.X, (double)(this.renderContext.GetVerticalOffset() + boundsF.Y), (double)boundsF.Width, (double)boundsF.Height);
						this.DrawCurveSegments(cells);
					}
					if (this.renderContext.GetBorder().Count > 0)
					{
						TableColumn[] columns = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), (double)boundsF.X, (double)(this.renderContext.GetVerticalOffset() + boundsF.Y), (double)boundsF.Width, (double)boundsF.Height);
						this.DrawFillSegments(columns);
					}
					this.Canvas.DrawPathOutline(this.CurrentState.StrokePen(), this.CurrentState.ClipPath());
					if (this.clipEnabled)
					{
						this.DrawLineSegments((TextFragment[])null);
					}
					this.DrawCurveSegments((TableCell[])null);
					this.DrawFillSegments((TableColumn[])null);
				}
			}
			GdiNative.StrokePath(this.CurrentState.Hdc());
			this.CurrentState.SetClipPath((GraphicsPath)null);
		}

		private void RenderNativeRecord(IntPtr recordPtr)
		{
			NativeRenderRecord record = (NativeRenderRecord)this.ReadStructure(recordPtr, typeof(NativeRenderRecord));
			int headerOffset = record.OffBmiSrc;
			// OffBmiSrc is reduced by two int sizes before being added to recordPtr; with a 4-byte
			// IntSize, an offset of 100 gives recordPtr + 92. The bits offset is passed on
			// unadjusted.
			headerOffset -= 2 * GraphicsCallbackBase.IntSize;
			IntPtr headerPtr = new IntPtr(recordPtr.ToInt64() + headerOffset);
			_ = (NativeSectionA)this.ReadStructure(headerPtr, typeof(NativeSectionA));
			int bitsOffset = record.OffBitsSrc;
			uint bitsSize = record.CbBitsSrc;
			Rectangle source = new Rectangle(record.XSrc, record.YSrc, record.CxSrc, record.CySrc);
			Rectangle destination = new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
			// Both rectangles are converted to device coordinates and then truncated to whole
			// pixels.
			destination = Rectangle.Truncate(this.ToDeviceRectangle(destination));
			source = Rectangle.Truncate(this.ToDeviceRectangle(source));
			// UsageSrc is cast to PaintKind here, while the other two handlers pass it directly.
			this.DrawImageRegion(bitsOffset, bitsSize, recordPtr, headerPtr, destination, source, (PaintKind)record.UsageSrc, record.RasterOp);
		}

		private void RenderTextRecord(IntPtr recordPtr)
		{
			NativeTextRecord record = (NativeTextRecord)this.ReadStructure(recordPtr, typeof(NativeTextRecord));
			// Unless RenderAllImages is set, a record whose bounds have negative width or height
			// is skipped entirely.
			if (!this.renderContext.GetOptions().RenderAllImages)
			{
				if (record.Bounds.Height() < 0 || record.Bounds.Width() < 0)
				{
					return;
				}
			}
			int headerOffset = record.OffBmiSrc;
			headerOffset -= 2 * GraphicsCallbackBase.IntSize;
			IntPtr headerPtr = new IntPtr(recordPtr.ToInt64() + headerOffset);
			_ = (NativeSectionA)this.ReadStructure(headerPtr, typeof(NativeSectionA));
			int bitsOffset = record.OffBitsSrc;
			uint bitsSize = record.CbBitsSrc;
			// The source rectangle takes its width and height from the destination fields, so
			// source and destination start out the same size.
			Rectangle source = new Rectangle(record.XSrc, record.YSrc, record.CxDest, record.CyDest);
			Rectangle destination = new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
			destination = Rectangle.Truncate(this.ToDeviceRectangle(destination));
			source = Rectangle.Truncate(this.ToDeviceRectangle(source));
			this.DrawImageRegion(bitsOffset, bitsSize, recordPtr, headerPtr, destination, source, record.UsageSrc, record.RasterOp);
		}

		private void RenderImageRecord(IntPtr recordPtr)
		{
			NativeImageRecord record = (NativeImageRecord)this.ReadStructure(recordPtr, typeof(NativeImageRecord));
			// The same negative-bounds skip applies here. Unlike the text record, this source
			// rectangle uses its own width and height.
			if (!this.renderContext.GetOptions().RenderAllImages)
			{
				if (record.Bounds.Height() < 0 || record.Bounds.Width() < 0)
				{
					return;
				}
			}
			int headerOffset = record.OffBmiSrc;
			headerOffset -= 2 * GraphicsCallbackBase.IntSize;
			IntPtr headerPtr = new IntPtr(recordPtr.ToInt64() + headerOffset);
			_ = (NativeSectionA)this.ReadStructure(headerPtr, typeof(NativeSectionA));
			int bitsOffset = record.OffBitsSrc;
			uint bitsSize = record.CbBitsSrc;
			Rectangle source = new Rectangle(record.XSrc, record.YSrc, record.CxSrc, record.CySrc);
			Rectangle destination = new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
			destination = Rectangle.Truncate(this.ToDeviceRectangle(destination));
			source = Rectangle.Truncate(this.ToDeviceRectangle(source));
			this.DrawImageRegion(bitsOffset, bitsSize, recordPtr, headerPtr, destination, source, record.UsageSrc, record.RasterOp);
		}
	}
}
