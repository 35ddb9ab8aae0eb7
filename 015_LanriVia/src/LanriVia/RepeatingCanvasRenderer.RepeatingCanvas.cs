/*
 * Renders or lays out the metafile held by a FrameSequence. The two render-only paths return
 * silently when frames is null, while layout throws, and every method throws when MetafileData
 * yields no metafile. The repeating-canvas render and layout paths share a page element stored on
 * the frames' image through SetDimensions. Layout reuses the stored element from Dimensions when
 * HasPalette is true, and otherwise builds and stores a new one.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{
		private void RenderRepeatingCanvas(FrameSequence frames, Size pageSize, RenderContext context, RectangleF clipRectangle)
		{
			if (frames == null)
			{
				return;
			}
			Metafile metafile = frames.MetafileData();
			if (metafile == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ᗔ", 9));
			}
			ImageWrapper image = (frames as PageObject).GetImage();
			SizeF size = new SizeF((float)pageSize.Width, (float)pageSize.Height);
			PageCanvasElement pageElement = null;
			// When HasPalette is true this method returns without building or storing anything, so
			// only the false case creates and stores a page element.
			if (image.HasPalette())
			{
				return;
			}
			pageElement = this.CreatePageWithElement(metafile, size, context);
			image.SetDimensions(pageElement);
		}

		private void RenderNested(FrameSequence frames, RenderContext context, RectangleF clipRectangle)
		{
			if (frames == null)
			{
				return;
			}
			Metafile metafile = frames.MetafileData();
			if (metafile == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			// InMetafile is true only while PaintMetafile runs. No finally block resets it, so an
			// exception from PaintMetafile leaves it true.
			context.GetGraphicsState().InMetafile = true;
			this.PaintMetafile(metafile, context);
			context.GetGraphicsState().InMetafile = false;
		}

		private void RenderElement(FrameSequence frames, RenderContext context, RectangleF clipRectangle)
		{
			if (frames == null)
			{
				return;
			}
			Metafile metafile = frames.MetafileData();
			if (metafile == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ᙧʇᡐᩓḜᬆῥ", 10));
			}
			this.PaintMetafileChecked(metafile, context);
		}

		private FrameSequence LayoutRepeatingCanvas(PointF location, FrameSequence frames, Size pageSize, SizeF destinationSize, RenderContext context, RectangleF clipRectangle)
		{
			if (frames == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}
			Metafile metafile = frames.MetafileData();
			if (metafile == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}
			// A true result from PaintPathArea ends layout, and the method returns null instead of
			// the frames.
			if (this.PaintPathArea(location, frames, destinationSize, context, clipRectangle))
			{
				return null;
			}
			ImageWrapper image = (frames as PageObject).GetImage();
			SizeF size = new SizeF((float)pageSize.Width, (float)pageSize.Height);
			float width = destinationSize.Width;
			float height = destinationSize.Height;
			float aspectRatio = size.Width / size.Height;
			// If both sides are non-positive, the page size is converted from points to pixels. A
			// single missing side comes from the page aspect ratio: a 600×800 page with height 200
			// gives width 150, and with width 300 gives height 400.
			if (width <= 0f && height <= 0f)
			{
				destinationSize.Width = PdfUtilities.FromPoints(size.Width, UnitKind.Pixel);
				destinationSize.Height = PdfUtilities.FromPoints(size.Height, UnitKind.Pixel);
			}
			else if (width <= 0f)
			{
				destinationSize.Width = destinationSize.Height * aspectRatio;
			}
			else if (height <= 0f)
			{
				destinationSize.Height = destinationSize.Width / aspectRatio;
			}
			PageCanvasElement pageElement = null;
			if (image.HasPalette())
			{
				pageElement = image.Dimensions();
			}
			else
			{
				pageElement = this.CreatePage(metafile, size);
				image.SetDimensions(pageElement);
			}
			this.LayoutElementAt(location, destinationSize, (ElementCloneResult)pageElement, context, clipRectangle);
			// On success the same frames instance is returned.
			return frames;
		}
	}
}
