/*
 * Adds drawing operations to the renderer: placing an image together with a mask image, drawing a
 * four-point shape, and estimating how many pages a block of text spans. Both image paths follow
 * one sequence. They register unlabeled images in the layout context's object table and link the
 * mask into the image under a fixed key. They then set bit depth and color space, emit a transform
 * scaled to the target box followed by the image's label, and apply page state before finishing
 * the page. Every quad overload funnels into EmitQuad. MeasureText turns per-page line capacities
 * into a page count and a last-page height.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer
	{
		public FrameSequence BuildLayout(PointF location, SizeF size, FrameSequence image, FrameSequence mask, RenderContext renderContext, RectangleF bounds)
		{
			if (image == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}
			if (mask == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}
			// When PaintPathPair reports the pair as handled, nothing more is written and null is
			// returned instead of a wrapper.
			if (this.PaintPathPair(location, size, image, mask, renderContext, bounds))
			{
				return null;
			}
			PageObject imageObject = image as PageObject;
			PageObject maskObject = mask as PageObject;
			ImageWrapper imageWrapper = imageObject.GetImage();
			ImageWrapper maskWrapper = maskObject.GetImage();
			// Compression starts off on both images; the image's flag is replaced by the render
			// context's choice further down when a context is given, while the mask stays
			// uncompressed.
			imageWrapper.SetCompressed(false);
			maskWrapper.SetCompressed(false);
			// A null label means the object is not yet in the layout context's table; Intern
			// returns the object the table keeps, which is why both wrappers are fetched again
			// from the possibly replaced objects.
			if (TextElement.ValueEquals(imageWrapper.LabelText(), null))
			{
				imageObject = this.layoutContext.Objects().Intern(imageObject) as PageObject;
			}
			if (TextElement.ValueEquals(maskWrapper.LabelText(), null))
			{
				maskObject = this.layoutContext.Objects().Intern(maskObject) as PageObject;
			}
			imageWrapper = imageObject.GetImage();
			// Location and size pass through TransformPoint2 and TransformSize here, but
			// TransformPoint is applied only after the size defaults below are filled in.
			location = this.TransformPoint2(location);
			size = this.TransformSize(size);
			maskWrapper = maskObject.GetImage();
			TextElement maskName = new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			// The mask wrapper is stored in the image's entries under a fixed key, so the emitted
			// image carries a reference to its mask.
			imageWrapper.Add(maskName, new ContentElement(maskWrapper));
			imageWrapper.SetBitsPerComponent(imageWrapper.DetectBitsPerComponent());
			if (renderContext != null)
			{
				imageWrapper.SetCompressed(renderContext.CompressImages());
			}
			// This mask gets its detected bit depth, is marked indexed and uses Gray2; LayoutBoxes
			// instead forces one bit per component, sets it flipped and passes the multi-frame
			// flag.
			maskWrapper.SetBitsPerComponent(maskWrapper.DetectBitsPerComponent());
			maskWrapper.SetIndexed(true);
			maskWrapper.SetColorSpace(CanvasOptions.Gray2);
			// Both wrappers are attached to the layout context when the context asks for shared
			// resources, or when the renderer is both visible and suspended.
			if ((renderContext != null && renderContext.ShareResources()) || (Visible() && Suspended()))
			{
				imageWrapper.AttachPage(this.layoutContext);
				maskWrapper.AttachPage(this.layoutContext);
			}
			// The remaining steps need a context, so a default from CreatePageOptions is used when
			// the caller passed null.
			renderContext = renderContext ?? this.CreatePageOptions();
			this.RenderCanvasRect(renderContext, bounds);
			// A width or height of zero or less means the image's own pixel size converted to
			// points, so a 200-pixel-wide image drawn with width 0 gets ConvertUnits(200, Pixel,
			// Point) as its width.
			if (size.Width <= 0f)
			{
				size.Width = PdfUtilities.ConvertUnits(image.PixelWidth(), LayoutSettings.Pixel, LayoutSettings.Point);
			}
			if (size.Height <= 0f)
			{
				size.Height = PdfUtilities.ConvertUnits(image.PixelHeight(), LayoutSettings.Pixel, LayoutSettings.Point);
			}
			location = this.TransformPoint(location);
			// Y is lowered by the height so the translated origin is the lower edge of the placed
			// box; the scale then stretches the image to size.Width by size.Height.
			location.Y -= size.Height;
			Transform transform = new Transform();
			transform.Translate(location.X, location.Y);
			transform.Scale(size.Width, size.Height);
			this.AppendOperand(transform);
			this.EmitToken(imageWrapper.LabelText());
			this.ApplyPageState(renderContext);
			this.FinishPage();
			// Only the image object is recorded as used here; the mask object is not added to
			// UsedObjects.
			this.context.UsedObjects().Add(imageObject);
			return imageWrapper;
		}

		/// <summary>
		/// Both images are cloned before wrapping, so the frame sequences built by ElementFactory2
		/// wrap copies rather than the caller's Image instances.
		/// </summary>
		public FrameSequence LayoutImagePair(PointF location, SizeF size, Image image, Image mask, RenderContext renderContext, RectangleF bounds, bool multiFrame)
		{
			if (image == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			if (mask == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			Image imageCopy = image.Clone() as Image;
			Image maskCopy = mask.Clone() as Image;
			FrameSequence imageFrames = ElementFactory2.FromImage(imageCopy);
			FrameSequence maskFrames = ElementFactory2.FromImage(maskCopy);
			return this.LayoutBoxes(location, size, imageFrames, maskFrames, renderContext, bounds, multiFrame);
		}

		/// <summary>
		/// Runs the same sequence as BuildLayout, but without the PaintPathPair check, so an image
		/// is always emitted once the null checks pass.
		/// </summary>
		public FrameSequence LayoutBoxes(PointF location, SizeF size, FrameSequence image, FrameSequence mask, RenderContext renderContext, RectangleF bounds, bool multiFrame)
		{
			if (image == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			if (mask == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			PageObject imageObject = image as PageObject;
			PageObject maskObject = mask as PageObject;
			ImageWrapper imageWrapper = imageObject.GetImage();
			ImageWrapper maskWrapper = maskObject.GetImage();
			imageWrapper.SetCompressed(false);
			maskWrapper.SetCompressed(false);
			if (TextElement.ValueEquals(imageWrapper.LabelText(), null))
			{
				imageObject = this.layoutContext.Objects().Intern(imageObject) as PageObject;
			}
			if (TextElement.ValueEquals(maskWrapper.LabelText(), null))
			{
				maskObject = this.layoutContext.Objects().Intern(maskObject) as PageObject;
			}
			imageWrapper = imageObject.GetImage();
			location = this.TransformPoint2(location);
			size = this.TransformSize(size);
			maskWrapper = maskObject.GetImage();
			TextElement maskName = new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			imageWrapper.Add(maskName, new ContentElement(maskWrapper));
			imageWrapper.SetBitsPerComponent(imageWrapper.DetectBitsPerComponent());
			if (renderContext != null)
			{
				imageWrapper.SetCompressed(renderContext.CompressImages());
			}
			maskWrapper.SetBitsPerComponent(1);
			maskWrapper.SetFlipped(true);
			maskWrapper.SetMultiFrame(multiFrame);
			maskWrapper.SetColorSpace(CanvasOptions.Gray2);
			if ((renderContext != null && renderContext.ShareResources()) || (Visible() && Suspended()))
			{
				imageWrapper.AttachPage(this.layoutContext);
				maskWrapper.AttachPage(this.layoutContext);
			}
			renderContext = renderContext ?? this.CreatePageOptions();
			this.RenderCanvasRect(renderContext, bounds);
			if (size.Width <= 0f)
			{
				size.Width = PdfUtilities.ConvertUnits(image.PixelWidth(), LayoutSettings.Pixel, LayoutSettings.Point);
			}
			if (size.Height <= 0f)
			{
				size.Height = PdfUtilities.ConvertUnits(image.PixelHeight(), LayoutSettings.Pixel, LayoutSettings.Point);
			}
			location = this.TransformPoint(location);
			location.Y -= size.Height;
			Transform transform = new Transform();
			transform.Translate(location.X, location.Y);
			transform.Scale(size.Width, size.Height);
			this.AppendOperand(transform);
			this.EmitToken(imageWrapper.LabelText());
			this.ApplyPageState(renderContext);
			this.FinishPage();
			this.context.UsedObjects().Add(imageObject);
			return imageWrapper;
		}

		/// <summary>
		/// Draws the quad with no render context and an empty bounds rectangle.
		/// </summary>
		public void DrawQuad(PointF point1, PointF point2, PointF point3, PointF point4)
		{
			this.EmitQuad(point1, point2, point3, point4, null, RectangleF.Empty);
		}

		public void DrawQuadStyled(PointF point1, PointF point2, PointF point3, PointF point4, RenderContext renderContext)
		{
			this.EmitQuad(point1, point2, point3, point4, renderContext, RectangleF.Empty);
		}

		/// <summary>
		/// When PaintQuad returns true, the call ends with nothing written. The same HasVisibleArea
		/// test on bounds and context decides both the setup before the quad and whether
		/// ApplyPageState runs after it; FinishPage runs in either case.
		/// </summary>
		public void EmitQuad(PointF point1, PointF point2, PointF point3, PointF point4, RenderContext renderContext, RectangleF bounds)
		{
			if (this.PaintQuad(point1, point2, point3, point4, renderContext, bounds))
			{
				return;
			}
			if (this.HasVisibleArea(bounds, renderContext))
			{
				this.RenderCanvasRect(renderContext, bounds);
				if (renderContext != null)
				{
					// The context's transform and borders are applied only when a context exists,
					// even if the area is visible.
					this.ApplyPageTransform(renderContext.GetTransform());
					this.DrawBorders(renderContext, bounds);
				}
			}
			// Each corner goes through TransformPoint2 and then TransformPoint, the same order the
			// image paths use for their location.
			point1 = this.TransformPoint2(point1);
			point2 = this.TransformPoint2(point2);
			point3 = this.TransformPoint2(point3);
			point4 = this.TransformPoint2(point4);
			point1 = this.TransformPoint(point1);
			point2 = this.TransformPoint(point2);
			point3 = this.TransformPoint(point3);
			point4 = this.TransformPoint(point4);
			// WriteQuad is bracketed by WriteElement and WriteElementReversed with the same
			// context, so anything opened before the quad is closed after it.
			this.WriteElement(renderContext);
			this.WriteQuad(point1, point2, point3, point4, renderContext);
			this.WriteElementReversed(renderContext);
			if (this.HasVisibleArea(bounds, renderContext))
			{
				this.ApplyPageState(renderContext);
			}
			this.FinishPage();
		}

		/// <summary>
		/// Builds PointF corners from the coordinate pairs; this overload passes no context and
		/// empty bounds.
		/// </summary>
		public void DrawQuadFromFloats(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
		{
			PointF point1 = new PointF(x1, y1);
			PointF point2 = new PointF(x2, y2);
			PointF point3 = new PointF(x3, y3);
			PointF point4 = new PointF(x4, y4);
			this.EmitQuad(point1, point2, point3, point4, null, RectangleF.Empty);
		}

		public void DrawQuadFromFloatsStyled(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, RenderContext renderContext)
		{
			PointF point1 = new PointF(x1, y1);
			PointF point2 = new PointF(x2, y2);
			PointF point3 = new PointF(x3, y3);
			PointF point4 = new PointF(x4, y4);
			this.EmitQuad(point1, point2, point3, point4, renderContext, RectangleF.Empty);
		}

		/// <summary>
		/// The only float overload that forwards caller-supplied bounds to EmitQuad.
		/// </summary>
		public void DrawQuadFromFloatsBounded(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, RenderContext renderContext, RectangleF bounds)
		{
			PointF point1 = new PointF(x1, y1);
			PointF point2 = new PointF(x2, y2);
			PointF point3 = new PointF(x3, y3);
			PointF point4 = new PointF(x4, y4);
			this.EmitQuad(point1, point2, point3, point4, renderContext, bounds);
		}

		/// <summary>
		/// Returns the number of pages the text spans and the content height used on the last one;
		/// the first page's space is InnerHeight adjusted by the converted top offset.
		/// </summary>
		public LineMetrics MeasureText(float top, float width, string text, TextFont font, RenderContext renderContext)
		{
			if (text == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			if (font == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			top = this.TransformUnit(top);
			float firstPageHeight = this.AddOrSubtract(InnerHeight(), top);
			int remainingLines = CountTextLines(width, text, font, renderContext);
			int firstPageLines = this.CountPages(firstPageHeight, font, renderContext);
			int fullPageLines = this.CountPages(Height(), font, renderContext);
			// Example: 100 lines, 20 fitting on the first page and 30 per full page. 100 > 20
			// gives 2 pages with 80 left, then 3 pages with 50, then 4 with 20. Since 20 is not
			// above 30 the loop stops, giving 4 pages. A remainder exactly equal to a page's
			// capacity does not add a page.
			int pageCount = 1;
			if (remainingLines > firstPageLines)
			{
				pageCount++;
				remainingLines -= firstPageLines;
			}
			while (remainingLines > fullPageLines)
			{
				pageCount++;
				remainingLines -= fullPageLines;
			}
			// The last page's height is measured from the lines left after every full page is
			// taken off.
			float lastPageHeight = this.MeasureContentHeight(remainingLines, font, renderContext);
			return new LineMetrics(pageCount, lastPageHeight);
		}
	}
}
