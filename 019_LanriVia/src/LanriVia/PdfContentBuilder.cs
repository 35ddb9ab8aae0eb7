using LanriVia;
using DradaVexPdf;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal class PdfContentBuilder
	{
		public static RenderContext BeginContent(BrushedImagePainter painter)
		{
			if (painter == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("蠸妱儻载䀵鰷₹賻㝽Ƚ县榁阃ᠥɇउ呋੍एԑ", 9));
			}
			RenderContext context = ElementWalker.CreateRenderContext();
			context.SetStroke(RenderMode.Normal);
			return context;
		}

		public static RenderContext CreateStroke(BrushedImagePainter painter, Pen pen)
		{
			if (painter == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 5));
			}
			if (pen == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 5));
			}
			RenderContext context = BeginContent(painter);
			context.SetZoom(pen.Width);
			context.SetGlow(PdfColor2.FromColor(pen.Color));
			ApplyDashPattern(context, pen);
			ApplyLineJoin(context, pen);
			if (context.GetItemAlignment() == null)
			{
				ApplyLineCap(context, pen);
			}
			ApplyOpacity(painter, context.GetGlow(), context);
			return context;
		}

		public static bool IsPenVisible(BrushedImagePainter painter, Pen pen)
		{
			if (painter == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 12));
			}
			if (pen == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 12));
			}
			Color color = pen.Color;
			if (color.A != 0)
			{
				return false;
			}
			return true;
		}

		public static RenderContext CreateFill(BrushedImagePainter painter, Brush brush)
		{
			if (painter == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 8));
			}
			if (brush == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 8));
			}
			RenderContext context = BeginContent(painter);
			SolidBrush solidBrush = brush as SolidBrush;
			LinearGradientBrush linearGradientBrush = brush as LinearGradientBrush;
			TextureBrush textureBrush = brush as TextureBrush;
			PathGradientBrush pathGradientBrush = brush as PathGradientBrush;
			if (solidBrush != null)
			{
				context.SetShadow(PdfColor2.FromColor(solidBrush.Color));
				ApplyOpacity(painter, context.GetShadow(), context);
			}
			else if (linearGradientBrush != null)
			{
				Color[] array = null;
				try
				{
					if (linearGradientBrush.InterpolationColors != null)
					{
						array = linearGradientBrush.InterpolationColors.Colors;
					}
					else
					{
						array = linearGradientBrush.LinearColors;
					}
				}
				catch (Exception)
				{
					array = linearGradientBrush.LinearColors;
				}
				if (array.Length >= 2)
				{
					context.SetTiling(ElementWalker.CreateGradient(array[0], array[array.Length - 1], LinearGradientMode.Horizontal));
					ApplyOpacity(painter, context.GetShadow(), context);
					(context.GetTiling() as GradientBrush).SetTransform(linearGradientBrush.Transform);
				}
			}
			else if (textureBrush != null)
			{
				Image image = textureBrush.Image;
				PdfTemplate template = painter.Canvas().GetRectangleBox((SizeF)image.Size);
				(template.PageRenderer as ElementLayouter).AddImage(PointF.Empty, image);
				context.SetTiling((IBaseStyle)template);
			}
			else if (pathGradientBrush != null)
			{
				ApplyOpacity(painter, context.GetShadow(), context);
			}
			return context;
		}

		public static bool IsBrushVisible(BrushedImagePainter painter, Brush brush)
		{
			if (painter == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 6));
			}
			if (brush == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 6));
			}
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null)
			{
				return false;
			}
			Color color = solidBrush.Color;
			if (color.A != 0)
			{
				return false;
			}
			return true;
		}

		public static RenderContext CreateTextFill(BrushedImagePainter painter, Brush brush, StringFormat stringFormat)
		{
			if (painter == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 14));
			}
			if (brush == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 14));
			}
			RenderContext context = CreateFill(painter, brush);
			context.SetAnchorPoint((Alignment2)stringFormat.Alignment);
			context.SetJustify((Direction)stringFormat.LineAlignment);
			return context;
		}

		private static void ApplyOpacity(BrushedImagePainter painter, PdfColor2 color, RenderContext context)
		{
			if (painter == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 0));
			}
			if (context == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 0));
			}
			if (color.Alpha >= 255)
			{
				return;
			}
			int opacity = color.Alpha * 100 / 255;
			PdfOpacity pdfOpacity = painter.Canvas().CreateOpacity(opacity);
			context.SetContentPadding(pdfOpacity);
		}

		private static void ApplyLineCap(RenderContext context, Pen pen)
		{
			if (context == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 1));
			}
			if (pen == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 1));
			}
			LineCap lineCap = pen.StartCap;
			switch (lineCap)
			{
			case LineCap.Flat:
				context.SetDirection(PdfLineCap.Butt);
				return;
			case LineCap.Square:
				context.SetDirection(PdfLineCap.Square);
				return;
			case LineCap.Round:
				context.SetDirection(PdfLineCap.Round);
				return;
			}
			if (lineCap == LineCap.RoundAnchor)
			{
				context.SetDirection(PdfLineCap.Round);
			}
		}

		private static void ApplyLineJoin(RenderContext context, Pen pen)
		{
			if (context == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 8));
			}
			if (pen == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 8));
			}
			LineJoin lineJoin = pen.LineJoin;
			switch (lineJoin)
			{
			case LineJoin.Miter:
			case LineJoin.MiterClipped:
				context.SetPlacement(PdfLineJoin.Miter);
				return;
			case LineJoin.Bevel:
				context.SetPlacement(PdfLineJoin.Bevel);
				return;
			case LineJoin.Round:
				context.SetPlacement(PdfLineJoin.Round);
				return;
			}
		}

		private static void ApplyDashPattern(RenderContext context, Pen pen)
		{
			if (context == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 5));
			}
			if (pen == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("尞嵟度视", 5));
			}
			if (pen.DashStyle == DashStyle.Solid)
			{
				return;
			}
			float num = PdfHelper.FromPoints(pen.Width, DpiSettings.Pixel);
			if (pen.DashStyle == DashStyle.Custom && pen.DashPattern != null)
			{
				float[] value = DashPattern.Scale(pen.DashPattern, num);
				context.SetItemAlignment(DashPattern.Create(value, pen.DashOffset));
				return;
			}
			context.SetItemAlignment(DashPattern.FromStyle(pen.DashStyle, num));
		}
	}
}
