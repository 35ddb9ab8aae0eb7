/*
 * Plays back path-drawing and bitmap-drawing records onto the canvas, each method taking a pointer
 * to one record. The two path methods draw the cached path with the cached pen and brush only when
 * the path's bounds are not covered by an exclusion area. Before drawing they pass the clip
 * regions, bands and decorations found for those bounds to RenderElements, and afterwards they
 * pass null. They then call GDI's path stroke on the cache's device context and clear the cached
 * path. The three bitmap methods locate the bitmap header inside the record, map source and
 * destination rectangles to device space and pass everything to DrawGlyphs.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	internal partial class ElementRenderer : CanvasBase
	{
		private void RenderFillAndStroke(IntPtr recordPointer)
		{
			// The structure read here is discarded; drawing relies only on the cached state.
			ReadStructure(recordPointer, typeof(PaintDevice));
			// Skipped when no path is cached or HasPath() is true, but the native call and
			// clearing at the end still run.
			if (this.GetCache().ClipPath() != null && !this.GetCache().HasPath())
			{
				// GDI+ DrawPath does not draw the closing segment of an open figure, so closing
				// all figures makes the outline match the filled area.
				this.GetCache().ClipPath().CloseAllFigures();
				this.GetCache().ClipPath().FillMode = this.GetCache().PolyFillMode();
				// Bounds are taken under the current graphics transform; only Y gets the context's
				// offset added before the lookups below.
				RectangleF layoutRectangle = this.GetCache().ClipPath().GetBounds(this.GetGraphics().Transform);
				bool excluded = false;
				// An empty exclusion list leaves excluded false without calling Covers.
				if (this.renderContext.ExclusionAreas().Count() > 0)
				{
					excluded = this.renderContext.ExclusionAreas().Covers((double)layoutRectangle.X, (double)(this.renderContext.OffsetY() + layoutRectangle.Y), (double)layoutRectangle.Width, (double)layoutRectangle.Height);
				}
				if (!excluded)
				{
					if (this.clipEnabled)
					{
						ClipRegion[] clipRegions = this.renderContext.ClipRegions().Find((double)(this.renderContext.OffsetY() + layoutRectangle.Y), this.renderContext.Settings().Mode, (double)layoutRectangle.Height);
						this.RenderElements(clipRegions);
					}
					if (this.renderContext.Bands().Count() > 0)
					{
						BandRun[] bands = this.renderContext.Bands().Find(this.renderContext.Settings().Mode, (double)layoutRectangle.X, (double)(this.renderContext.OffsetY() + layoutRectangle.Y), (double)layoutRectangle.Width, (double)layoutRectangle.Height);
						this.RenderElements(bands);
					}
					if (this.renderContext.Decorations().Count() > 0)
					{
						DecorationRun[] decorations = this.renderContext.Decorations().Find(this.renderContext.Settings().Mode, (double)layoutRectangle.X, (double)(this.renderContext.OffsetY() + layoutRectangle.Y), (double)layoutRectangle.Width, (double)layoutRectangle.Height);
						this.RenderElements(decorations);
					}
					// Fill needs both a cached brush and fills enabled in the context; the stroke
					// follows so the outline is drawn over the fill.
					if (this.GetCache().FillBrush() != null && this.renderContext.FillEnabled())
					{
						this.Canvas().FillPath(this.GetCache().FillBrush(), this.GetCache().ClipPath());
					}
					if (this.GetCache().StrokePen() != null)
					{
						this.Canvas().DrawPath(this.GetCache().StrokePen(), this.GetCache().ClipPath());
					}
					// The null calls follow the drawing and mirror the earlier ones. Bands and
					// decorations get null even when their lists were empty and no Find ran, but
					// clip regions get null only under clipEnabled.
					if (this.clipEnabled)
					{
						this.RenderElements((ClipRegion[])null);
					}
					this.RenderElements((BandRun[])null);
					this.RenderElements((DecorationRun[])null);
				}
			}
			// Runs whether or not anything was drawn, then the cached path is dropped so the next
			// path record starts empty.
			GdiNative.StrokeAndFillPath(this.GetCache().Hdc());
			this.GetCache().SetClipPath(null);
		}

		private void RenderStroke(IntPtr recordPointer)
		{
			ReadStructure(recordPointer, typeof(PaintDevice));
			// Unlike the fill variant, a pen is required here and figures are not closed, so open
			// subpaths stay open lines.
			if (this.GetCache().ClipPath() != null && !this.GetCache().HasPath() && this.GetCache().StrokePen() != null)
			{
				this.GetCache().ClipPath().FillMode = this.GetCache().PolyFillMode();
				RectangleF layoutRectangle = this.GetCache().ClipPath().GetBounds(this.GetGraphics().Transform);
				bool excluded = false;
				if (this.renderContext.ExclusionAreas().Count() > 0)
				{
					excluded = this.renderContext.ExclusionAreas().Covers((double)layoutRectangle.X, (double)(this.renderContext.OffsetY() + layoutRectangle.Y), (double)layoutRectangle.Width, (double)layoutRectangle.Height);
				}
				if (!excluded)
				{
					if (this.clipEnabled)
					{
						ClipRegion[] clipRegions = this.renderContext.ClipRegions().Find((double)(this.renderContext.OffsetY() + layoutRectangle.Y), this.renderContext.Settings().Mode, (double)layoutRectangle.Height);
						this.RenderElements(clipRegions);
					}
					if (this.renderContext.Bands().Count() > 0)
					{
						BandRun[] bands = this.renderContext.Bands().Find(this.renderContext.Settings().Mode, (double)layoutRectangle.X, (double)(this.renderContext.OffsetY() + layoutRectangle.Y), (double)layoutRectangle.Width, (double)layoutRectangle.Height);
						this.RenderElements(bands);
					}
					if (this.renderContext.Decorations().Count() > 0)
					{
						DecorationRun[] decorations = this.renderContext.Decorations().Find(this.renderContext.Settings().Mode, (double)layoutRectangle.X, (double)(this.renderContext.OffsetY() + layoutRectangle.Y), (double)layoutRectangle.Width, (double)layoutRectangle.Height);
						this.RenderElements(decorations);
					}
					// The pen is non-null here because the condition above checked it.
					this.Canvas().DrawPath(this.GetCache().StrokePen(), this.GetCache().ClipPath());
					if (this.clipEnabled)
					{
						this.RenderElements((ClipRegion[])null);
					}
					this.RenderElements((BandRun[])null);
					this.RenderElements((DecorationRun[])null);
				}
			}
			GdiNative.StrokePath(this.GetCache().Hdc());
			this.GetCache().SetClipPath(null);
		}

		private void RenderGradientPath(IntPtr recordPointer)
		{
			PathPaintInfo info = (PathPaintInfo)ReadStructure(recordPointer, typeof(PathPaintInfo));
			int offset = info.BitmapInfoOffset;
			// The header offset is moved back by two ints relative to recordPointer; with an
			// IntSize of 4, an offset of 80 becomes 72.
			offset -= 2 * CanvasBase.IntSize;
			IntPtr bitmapInfo = new IntPtr(recordPointer.ToInt64() + offset);
			// Only the read is performed; its result is not kept.
			ReadStructure(bitmapInfo, typeof(BitmapSize));
			Rectangle srcRect = new Rectangle(info.SrcX, info.SrcY, info.SrcWidth, info.SrcHeight);
			Rectangle destRect = new Rectangle(info.DestX, info.DestY, info.DestWidth, info.DestHeight);
			// Truncate drops fractions toward zero, so a device X of 10.7 becomes 10 and -2.5
			// becomes -2.
			destRect = Rectangle.Truncate(this.LogicalToDeviceRectangle(destRect));
			srcRect = Rectangle.Truncate(this.LogicalToDeviceRectangle(srcRect));
			// Usage is cast to RenderOptions here, and this method has no bounds check before
			// drawing.
			this.DrawGlyphs(info.BitsOffset, info.BitsSize, recordPointer, bitmapInfo, destRect, srcRect, (RenderOptions)info.Usage, info.RasterOperation);
		}

		private void RenderImagePath(IntPtr recordPointer)
		{
			ImagePaintInfo info = (ImagePaintInfo)ReadStructure(recordPointer, typeof(ImagePaintInfo));
			if (!this.renderContext.Settings().ForceImages)
			{
				// Unless ForceImages is set, bounds with negative width or height skip the record
				// entirely; zero sizes still draw.
				if (info.Bounds.Width() < 0 || info.Bounds.Height() < 0)
				{
					return;
				}
			}
			int offset = info.BitmapInfoOffset;
			offset -= 2 * CanvasBase.IntSize;
			IntPtr bitmapInfo = new IntPtr(recordPointer.ToInt64() + offset);
			ReadStructure(bitmapInfo, typeof(BitmapSize));
			// Source and destination share one logical width and height, so the bitmap is not
			// stretched before mapping.
			Rectangle srcRect = new Rectangle(info.SrcX, info.SrcY, info.Width, info.Height);
			Rectangle destRect = new Rectangle(info.DestX, info.DestY, info.Width, info.Height);
			destRect = Rectangle.Truncate(this.LogicalToDeviceRectangle(destRect));
			srcRect = Rectangle.Truncate(this.LogicalToDeviceRectangle(srcRect));
			this.DrawGlyphs(info.BitsOffset, info.BitsSize, recordPointer, bitmapInfo, destRect, srcRect, info.Usage, info.RasterOperation);
		}

		private void RenderPatternPath(IntPtr recordPointer)
		{
			ShadePaintInfo info = (ShadePaintInfo)ReadStructure(recordPointer, typeof(ShadePaintInfo));
			if (!this.renderContext.Settings().ForceImages)
			{
				// Same skip rule as the image record: negative bounds are ignored only when
				// ForceImages is set.
				if (info.Bounds.Width() < 0 || info.Bounds.Height() < 0)
				{
					return;
				}
			}
			int offset = info.BitmapInfoOffset;
			offset -= 2 * CanvasBase.IntSize;
			IntPtr bitmapInfo = new IntPtr(recordPointer.ToInt64() + offset);
			ReadStructure(bitmapInfo, typeof(BitmapSize));
			// Separate source and destination sizes let the bitmap be stretched or shrunk when
			// drawn.
			Rectangle srcRect = new Rectangle(info.SrcX, info.SrcY, info.SrcWidth, info.SrcHeight);
			Rectangle destRect = new Rectangle(info.DestX, info.DestY, info.DestWidth, info.DestHeight);
			destRect = Rectangle.Truncate(this.LogicalToDeviceRectangle(destRect));
			srcRect = Rectangle.Truncate(this.LogicalToDeviceRectangle(srcRect));
			this.DrawGlyphs(info.BitsOffset, info.BitsSize, recordPointer, bitmapInfo, destRect, srcRect, info.Usage, info.RasterOperation);
		}
	}
}
