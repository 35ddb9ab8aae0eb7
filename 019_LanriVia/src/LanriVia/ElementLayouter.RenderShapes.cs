/*
 * Protected helpers that decide whether a shape meant for this layouter is drawn on another page
 * instead. Each returns false when the context is null or names an image element. It then tests
 * whether the shape fits. When the context is not a vector element, it returns that result without
 * drawing. When it is a vector element and the shape fits, the helper takes the current page, sets
 * the context's stroke to RenderMode.ᜁ, adjusts the coordinates, calls the matching public method
 * on that page's painter, restores the stroke and returns true. Callers such as DrawTextInBounds,
 * RenderQuad and ComposeElement stop their own drawing when the result is true.
 */
using System;
using System.Drawing;
using System.Security;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
		/// <summary>
		/// The fit test uses the size from MeasureTextSize, and the location is rebased with
		/// ResetPointY before the painter draws. A null font throws even when the context is null.
		/// </summary>
		protected bool RenderText(PointF location, string text, FontHandle font, RenderContext context, RectangleF clipBounds)
		{
			if (font == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			if (context == null)
			{
				return false;
			}
			if (this.IsImageElement(context))
			{
				return false;
			}
			bool fits = this.FitsSize(location, this.MeasureTextSize(text, font));
			// On this branch the fit result is returned without drawing, so a true result makes
			// the caller skip drawing although nothing was drawn here.
			if (!this.IsVectorElement(context))
			{
				return fits;
			}
			if (!fits)
			{
				return false;
			}
			BitmapData2 page = this.GetCurrentPage();
			// The caller's stroke mode is saved so it can be put back after the painter draws
			// under RenderMode.ᜁ.
			RenderMode previousMode = context.GetStroke();
			context.SetStroke(RenderMode.ᜁ);
			location = this.ResetPointY(location);
			page.GetPainter().DrawTextInBounds(location, text, font, context, clipBounds);
			context.SetStroke(previousMode);
			return true;
		}

		/// <summary>
		/// Rectangle version. It tests with FitsRectangle, rebases with ResetRectangleTop and draws
		/// with LayoutAndDrawLines, passing both float values through.
		/// </summary>
		protected bool RenderBox(RectangleF bounds, float firstValue, float secondValue, RenderContext context, RectangleF clipBounds)
		{
			if (context == null)
			{
				return false;
			}
			if (this.IsImageElement(context))
			{
				return false;
			}
			bool fits = this.FitsRectangle(bounds);
			if (!this.IsVectorElement(context))
			{
				return fits;
			}
			if (!fits)
			{
				return false;
			}
			BitmapData2 page = this.GetCurrentPage();
			RenderMode previousMode = context.GetStroke();
			context.SetStroke(RenderMode.ᜁ);
			bounds = this.ResetRectangleTop(bounds);
			page.GetPainter().LayoutAndDrawLines(bounds, firstValue, secondValue, context, clipBounds);
			context.SetStroke(previousMode);
			return true;
		}

		/// <summary>
		/// Uses FitsAllCorners and adjusts all four points by reference. The painter's RenderQuad
		/// then runs its own RenderQuad2 check first.
		/// </summary>
		protected bool RenderQuad2(PointF point1, PointF point2, PointF point3, PointF point4, RenderContext context, RectangleF clipBounds)
		{
			if (context == null)
			{
				return false;
			}
			if (this.IsImageElement(context))
			{
				return false;
			}
			bool fits = this.FitsAllCorners(point1, point2, point3, point4);
			if (!this.IsVectorElement(context))
			{
				return fits;
			}
			if (!fits)
			{
				return false;
			}
			BitmapData2 page = this.GetCurrentPage();
			RenderMode previousMode = context.GetStroke();
			context.SetStroke(RenderMode.ᜁ);
			this.NormalizeFourPoints(ref point1, ref point2, ref point3, ref point4);
			page.GetPainter().RenderQuad(point1, point2, point3, point4, context, clipBounds);
			context.SetStroke(previousMode);
			return true;
		}

		/// <summary>
		/// Both nodes are checked before the context, so a null node throws even when the context
		/// is null. The painter draws them with LayoutCore.
		/// </summary>
		protected bool RenderImage(PointF location, SizeF size, INode firstNode, INode secondNode, RenderContext context, RectangleF clipBounds)
		{
			if (firstNode == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			if (secondNode == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			if (context == null)
			{
				return false;
			}
			if (this.IsImageElement(context))
			{
				return false;
			}
			bool fits = this.FitsSize(location, size);
			if (!this.IsVectorElement(context))
			{
				return fits;
			}
			if (!fits)
			{
				return false;
			}
			BitmapData2 page = this.GetCurrentPage();
			RenderMode previousMode = context.GetStroke();
			context.SetStroke(RenderMode.ᜁ);
			location = this.ResetPointY(location);
			page.GetPainter().LayoutCore(location, size, firstNode, secondNode, context, clipBounds);
			context.SetStroke(previousMode);
			return true;
		}

		/// <summary>
		/// Also returns false for an animated context, before the image-element test. The painter
		/// draws through Render.
		/// </summary>
		protected bool RenderPicture(PointF location, INode node, SizeF size, RenderContext context, RectangleF clipBounds)
		{
			if (node == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			if (context == null)
			{
				return false;
			}
			if (context.GetIsAnimated())
			{
				return false;
			}
			if (this.IsImageElement(context))
			{
				return false;
			}
			bool fits = this.FitsSize(location, size);
			if (!this.IsVectorElement(context))
			{
				return fits;
			}
			if (!fits)
			{
				return false;
			}
			BitmapData2 page = this.GetCurrentPage();
			RenderMode previousMode = context.GetStroke();
			context.SetStroke(RenderMode.ᜁ);
			location = this.ResetPointY(location);
			page.GetPainter().Render(location, node, size, context, clipBounds);
			context.SetStroke(previousMode);
			return true;
		}

		/// <summary>
		/// The fit test uses FitsOffsetBox with width and height, and CenterVertically moves the
		/// centre. The angle goes to DrawEllipse unchanged.
		/// </summary>
		protected bool RenderCircle(PointF center, float width, float angle, float height, RenderContext context, RectangleF clipBounds)
		{
			if (context == null)
			{
				return false;
			}
			if (this.IsImageElement(context))
			{
				return false;
			}
			bool fits = this.FitsOffsetBox(center, width, height);
			if (!this.IsVectorElement(context))
			{
				return fits;
			}
			if (!fits)
			{
				return false;
			}
			BitmapData2 page = this.GetCurrentPage();
			RenderMode previousMode = context.GetStroke();
			context.SetStroke(RenderMode.ᜁ);
			center = this.CenterVertically(center, width, height);
			page.GetPainter().DrawEllipse(center, width, angle, height, context, clipBounds);
			context.SetStroke(previousMode);
			return true;
		}

		/// <summary>
		/// Rectangle version that draws through DrawRectCore.
		/// </summary>
		protected bool RenderRegion(RectangleF bounds, RenderContext context, RectangleF clipBounds)
		{
			if (context == null)
			{
				return false;
			}
			if (this.IsImageElement(context))
			{
				return false;
			}
			bool fits = this.FitsRectangle(bounds);
			if (!this.IsVectorElement(context))
			{
				return fits;
			}
			if (!fits)
			{
				return false;
			}
			BitmapData2 page = this.GetCurrentPage();
			RenderMode previousMode = context.GetStroke();
			context.SetStroke(RenderMode.ᜁ);
			bounds = this.ResetRectangleTop(bounds);
			page.GetPainter().DrawRectCore(bounds, context, clipBounds);
			context.SetStroke(previousMode);
			return true;
		}

		/// <summary>
		/// The fit test is IsBelowPageEnd on both end points. NormalizeOffsets adjusts them by
		/// reference before DrawLineCore.
		/// </summary>
		protected bool RenderLine(PointF start, PointF end, RenderContext context, RectangleF clipBounds)
		{
			if (context == null)
			{
				return false;
			}
			if (this.IsImageElement(context))
			{
				return false;
			}
			bool fits = this.IsBelowPageEnd(start, end);
			if (!this.IsVectorElement(context))
			{
				return fits;
			}
			if (!fits)
			{
				return false;
			}
			BitmapData2 page = this.GetCurrentPage();
			RenderMode previousMode = context.GetStroke();
			context.SetStroke(RenderMode.ᜁ);
			this.NormalizeOffsets(ref start, ref end);
			page.GetPainter().DrawLineCore(start, end, context, clipBounds);
			context.SetStroke(previousMode);
			return true;
		}

		/// <summary>
		/// segments must not be null. The fit test is CanFitLine, OffsetLines rebases the location
		/// against the segments, and the painter draws with RenderElements.
		/// </summary>
		protected bool RenderPolygon(PointF location, PathSegment[] segments, RenderContext context, RectangleF clipBounds)
		{
			if (segments == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			if (context == null)
			{
				return false;
			}
			if (this.IsImageElement(context))
			{
				return false;
			}
			bool fits = this.CanFitLine(location, segments);
			if (!this.IsVectorElement(context))
			{
				return fits;
			}
			if (!fits)
			{
				return false;
			}
			BitmapData2 page = this.GetCurrentPage();
			RenderMode previousMode = context.GetStroke();
			context.SetStroke(RenderMode.ᜁ);
			location = this.OffsetLines(location, segments);
			page.GetPainter().RenderElements(location, segments, context, clipBounds);
			context.SetStroke(previousMode);
			return true;
		}
	}
}
