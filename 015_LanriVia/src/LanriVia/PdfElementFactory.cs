using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal class PdfElementFactory
	{
		public	static IRenderContext CreateDefaultElement	(PathRenderer renderer)
		{
		int num = 14;
	
			if (renderer == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));

			IRenderContext context = renderer.Canvas().CreateRenderContext();
			context.SetState(CanvasState.Default);
			return context;
		}
		public static IRenderContext CreatePenElement(PathRenderer renderer, Pen pen)
		{
			IRenderContext context = null;
		int num = 12;
	
			if (renderer == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));
			if (pen == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));

			context = CreateDefaultElement(renderer);
			context.SetLineWidth(pen.Width);
			context.SetStrokeColor(PdfColor.FromColor(pen.Color));
			ApplyDashPattern(context, pen);
			ApplyLineJoin(context, pen);
			if (context.GetDashPattern() == null)
				ApplyLineCap(context, pen);
			ApplyOpacity(renderer, context.GetStrokeColor(), context);
			return context;
		}
		public static bool IsPenVisible(PathRenderer renderer, Pen pen)
		{
			Color color;
			int num2 = 0;
	
			if (renderer == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num2));
			if (pen == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num2));

			color = pen.Color;
			return color.A == 0;
		}
		public static IRenderContext CreateBrushElement(PathRenderer renderer, Brush brush)
		{
			IRenderContext context = null;
			int num = 0;
		
			if (renderer == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));
			if (brush == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));

			context = CreateDefaultElement(renderer);
			SolidBrush solidBrush = brush as SolidBrush;
			LinearGradientBrush linearBrush = brush as LinearGradientBrush;
			TextureBrush textureBrush = brush as TextureBrush;
			PathGradientBrush pathBrush = brush as PathGradientBrush;

			if (solidBrush != null)
			{
				context.SetFillColor(PdfColor.FromColor(solidBrush.Color));
				ApplyOpacity(renderer, context.GetFillColor(), context);
			}
			else if (linearBrush != null)
			{
				Color[] colors = null;
				try
				{
					if (linearBrush.InterpolationColors != null)
						colors = linearBrush.InterpolationColors.Colors;
					else
						colors = linearBrush.LinearColors;
				}
				catch (Exception)
				{
					colors = linearBrush.LinearColors;
				}
				if (colors.Length >= 2)
				{
					context.SetBrush(renderer.Canvas().CreateGradientBrush(colors[0], colors[colors.Length - 1], LinearGradientMode.Horizontal));
					ApplyOpacity(renderer, context.GetFillColor(), context);
					(context.GetBrush() as PdfShadingBrush).SetTransform(linearBrush.Transform);
				}
			}
			else if (textureBrush != null)
			{
				Image image = textureBrush.Image;
				PdfImageBrush imageBrush = renderer.Canvas().CreateImageBrush(image.Size);
				imageBrush.GetCanvas().DrawImage(PointF.Empty, image);
				context.SetBrush(imageBrush);
			}
			else if (pathBrush != null)
			{
				ApplyOpacity(renderer, context.GetFillColor(), context);
			}
			return context;
		}
		public static bool IsBrushVisible(PathRenderer renderer, Brush brush)
		{
			int num = 1;
		
			if (renderer == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));
			if (brush == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));

			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null)
				return false;
			Color color = solidBrush.Color;
			return color.A == 0;
		}
		public static IRenderContext CreateTextElement(PathRenderer renderer, Brush brush, StringFormat format)
		{
		int num = 0;
			if (renderer == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));
			if (brush == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));

			IRenderContext context = CreateBrushElement(renderer, brush);
			context.SetTextAlign((TextAlign)format.Alignment);
			context.SetLineAlignment((Orientation)format.LineAlignment);
			return context;
		}
		private static void ApplyOpacity(PathRenderer renderer, PdfColor color, IRenderContext context)
		{
		int num = 12;

			if (renderer == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));
			if (context == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));

			if (color.GetAlpha() < 255)
			{
				int opacity = color.GetAlpha() * 100 / 255;
				IBrush alphaBrush = renderer.Canvas().CreateAlphaBrush(opacity);
				context.SetAlphaBrush(alphaBrush);
			}
		}
		private static void ApplyLineCap(IRenderContext context, Pen pen)
		{
			LineCap lineCap;
		int num2 = 17;
		
			if (context == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num2));
			if (pen == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num2));

			lineCap = pen.StartCap;
			switch (lineCap)
			{
				case LineCap.Flat:
					context.SetLineCap(LineCapCode.Butt);
					break;
				case LineCap.Square:
					context.SetLineCap(LineCapCode.Square);
					break;
				case LineCap.Round:
				case LineCap.RoundAnchor:
					context.SetLineCap(LineCapCode.Round);
					break;
			}
		}
		private static void ApplyLineJoin(IRenderContext context, Pen pen)
		{
			LineJoin lineJoin;
		int num2 = 13;

			if (context == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num2));
			if (pen == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num2));

			lineJoin = pen.LineJoin;
			switch (lineJoin)
			{
				case LineJoin.Miter:
				case LineJoin.MiterClipped:
					context.SetLineJoin(Index.Miter);
					break;
				case LineJoin.Bevel:
					context.SetLineJoin(Index.Bevel);
					break;
				case LineJoin.Round:
					context.SetLineJoin(Index.Round);
					break;
			}
		}
		private static void ApplyDashPattern(IRenderContext context, Pen pen)
		{
			float[] lengths = null;
			int num = 11;

			if (context == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));
			if (pen == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));

			if (pen.DashStyle == DashStyle.Solid)
				return;

			float unit = EnumHelper.EnsureMinimum(pen.Width, LayoutConstants.MinimumDashUnit);
			if (pen.DashStyle == DashStyle.Custom && pen.DashPattern != null)
			{
				lengths = Label.ScaleDashArray(pen.DashPattern, unit);
				context.SetDashPattern(Label.CreateDashPattern(lengths, pen.DashOffset));
				return;
			}
			context.SetDashPattern(Label.CreateDashPattern(pen.DashStyle, unit));
		}
	}
}
