using System;
using System.Drawing;
using System.Security;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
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
			if (!this.IsVectorElement(context))
			{
				return fits;
			}
			if (!fits)
			{
				return false;
			}
			BitmapData2 page = this.GetCurrentPage();
			RenderMode previousMode = context.ᡫ();
			context.ᡬ(RenderMode.ᜁ);
			location = this.ResetPointY(location);
			page.__n05c222bb61bee50d74251095().DrawTextInBounds(location, text, font, context, clipBounds);
			context.ᡬ(previousMode);
			return true;
		}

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
			RenderMode previousMode = context.ᡫ();
			context.ᡬ(RenderMode.ᜁ);
			bounds = this.ResetRectangleTop(bounds);
			page.__n05c222bb61bee50d74251095().LayoutAndDrawLines(bounds, firstValue, secondValue, context, clipBounds);
			context.ᡬ(previousMode);
			return true;
		}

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
			RenderMode previousMode = context.ᡫ();
			context.ᡬ(RenderMode.ᜁ);
			this.NormalizeFourPoints(ref point1, ref point2, ref point3, ref point4);
			page.__n05c222bb61bee50d74251095().RenderQuad(point1, point2, point3, point4, context, clipBounds);
			context.ᡬ(previousMode);
			return true;
		}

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
			RenderMode previousMode = context.ᡫ();
			context.ᡬ(RenderMode.ᜁ);
			location = this.ResetPointY(location);
			page.__n05c222bb61bee50d74251095().LayoutCore(location, size, firstNode, secondNode, context, clipBounds);
			context.ᡬ(previousMode);
			return true;
		}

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
			if (context.ᡧ())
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
			RenderMode previousMode = context.ᡫ();
			context.ᡬ(RenderMode.ᜁ);
			location = this.ResetPointY(location);
			page.__n05c222bb61bee50d74251095().Render(location, node, size, context, clipBounds);
			context.ᡬ(previousMode);
			return true;
		}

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
			RenderMode previousMode = context.ᡫ();
			context.ᡬ(RenderMode.ᜁ);
			center = this.CenterVertically(center, width, height);
			page.__n05c222bb61bee50d74251095().DrawEllipse(center, width, angle, height, context, clipBounds);
			context.ᡬ(previousMode);
			return true;
		}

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
			RenderMode previousMode = context.ᡫ();
			context.ᡬ(RenderMode.ᜁ);
			bounds = this.ResetRectangleTop(bounds);
			page.__n05c222bb61bee50d74251095().DrawRectCore(bounds, context, clipBounds);
			context.ᡬ(previousMode);
			return true;
		}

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
			RenderMode previousMode = context.ᡫ();
			context.ᡬ(RenderMode.ᜁ);
			this.NormalizeOffsets(ref start, ref end);
			page.__n05c222bb61bee50d74251095().DrawLineCore(start, end, context, clipBounds);
			context.ᡬ(previousMode);
			return true;
		}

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
			RenderMode previousMode = context.ᡫ();
			context.ᡬ(RenderMode.ᜁ);
			location = this.OffsetLines(location, segments);
			page.__n05c222bb61bee50d74251095().RenderElements(location, segments, context, clipBounds);
			context.ᡬ(previousMode);
			return true;
		}
	}
}
