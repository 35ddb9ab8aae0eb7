using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal class PdfPaintWriter
	{
		public static DrawContext CreateDrawing(ElementPainter painter)
		{
			if (painter == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("﾿\ua000ꁁ开\ue002\ue003ꃃ", 19));
			}
			DocumentContext context = painter.ᜐ();
			DrawContext drawing = context.ajr();
			drawing.ats(DrawState.ᜁ);
			return drawing;
		}

		public static DrawContext CreatePenDrawing(ElementPainter painter, Pen pen)
		{
			if (painter == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("\ue008\ue009ꄄꄅꄆꄇ开ꄈ\ue00a\ue00b", 6));
			}
			if (pen == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ꏏꏀ﾿꠹꒿\ue004꓃洄开\ue013\ue014\ue015", 6));
			}
			DrawContext drawing = CreateDrawing(painter);
			drawing.ᦔ(pen.Width);
			drawing.ᦚ(PdfPoint.ᜀ(pen.Color));
			ApplyDashPattern(drawing, pen);
			ApplyLineJoin(drawing, pen);
			if (drawing.ᦃ() == null)
			{
				ApplyLineCap(drawing, pen);
			}
			ApplyTransparency(painter, drawing.ᦙ(), drawing);
			return drawing;
		}

		public static bool IsPenVisible(ElementPainter painter, Pen pen)
		{
			if (painter == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("꜊﬛꜌꜍冎崏嘐匑互呓꜔ﭕ꜖יR", 5));
			}
			if (pen == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ꔔ洄ꖖ꘲\uf418\ufa1c洄开개Ꚛ깂", 5));
			}
			Color color = pen.Color;
			if (color.A != 0)
			{
				return false;
			}
			return true;
		}

		public static DrawContext CreateBrushDrawing(ElementPainter painter, Brush brush)
		{
			if (painter == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ꡡ\ue016\ue017꤇\ue018\ue019꤉开ꤊ\ue01a\ue01b", 4));
			}
			if (brush == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("꩓\ufb4d꫏ﭖﭕ开", 4));
			}
			DrawContext drawing = CreateDrawing(painter);
			SolidBrush solidBrush = brush as SolidBrush;
			LinearGradientBrush linearBrush = brush as LinearGradientBrush;
			TextureBrush textureBrush = brush as TextureBrush;
			PathGradientBrush pathBrush = brush as PathGradientBrush;
			if (solidBrush != null)
			{
				drawing.ᦖ(PdfPoint.ᜀ(solidBrush.Color));
				ApplyTransparency(painter, drawing.ᦕ(), drawing);
				return drawing;
			}
			if (linearBrush != null)
			{
				Color[] colors = null;
				try
				{
					if (linearBrush.InterpolationColors != null)
					{
						colors = linearBrush.InterpolationColors.Colors;
					}
					else
					{
						colors = linearBrush.LinearColors;
					}
				}
				catch (Exception)
				{
					colors = linearBrush.LinearColors;
				}
				if (colors.Length < 2)
				{
					return drawing;
				}
				drawing.ᥲ(painter.ᜐ().ajb(colors[0], colors[colors.Length - 1], LinearGradientMode.Horizontal));
				ApplyTransparency(painter, drawing.ᦕ(), drawing);
				(drawing.ᥱ() as PdfShadingPattern).ᜅ(linearBrush.Transform);
				return drawing;
			}
			if (textureBrush != null)
			{
				Image image = textureBrush.Image;
				PdfImageShading shading = painter.ᜐ().ajb((SizeF)image.Size);
				shading.acd().ᡮ(PointF.Empty, image);
				drawing.ᥲ(shading);
				return drawing;
			}
			if (pathBrush != null)
			{
				ApplyTransparency(painter, drawing.ᦕ(), drawing);
			}
			return drawing;
		}

		public static bool IsBrushVisible(ElementPainter painter, Brush brush)
		{
			if (painter == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 10));
			}
			if (brush == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 10));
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

		public static DrawContext CreateTextDrawing(ElementPainter painter, Brush brush, StringFormat format)
		{
			if (painter == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("\ue01c\ue01d\ue01e\ue01f\ue020ᔡ\ue021\ue022ᔣ开", 7));
			}
			if (brush == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ᔥ\ue023ᔦ所开", 7));
			}
			DrawContext drawing = CreateBrushDrawing(painter, brush);
			drawing.aub((PdfTextAlignment)format.Alignment);
			drawing.aud((TextAlignment)format.LineAlignment);
			return drawing;
		}

		private static void ApplyTransparency(ElementPainter painter, PdfPoint color, DrawContext drawing)
		{
			if (painter == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("\ue024\ue025ᤧ\ue026\ue027", 13));
			}
			if (drawing == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 13));
			}
			if (color.ars() >= 255)
			{
				return;
			}
			int opacity = color.ars() * 100 / 255;
			PdfImageDrawer state = painter.ᜐ().ajc(opacity);
			drawing.ᦤ(state);
		}

		private static void ApplyLineCap(DrawContext drawing, Pen pen)
		{
			if (drawing == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("֊ᥓⲥ֌֍֎Ⳟ所开֏֐֑", 0));
			}
			if (pen == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 0));
			}
			LineCap startCap = pen.StartCap;
			switch (startCap)
			{
			case LineCap.Flat:
				drawing.ᦀ(PdfFlagValue.ᜁ);
				return;
			case LineCap.Square:
				drawing.ᦀ(PdfFlagValue.ᜃ);
				return;
			case LineCap.Round:
				drawing.ᦀ(PdfFlagValue.ᜂ);
				return;
			}
			if (startCap == LineCap.RoundAnchor)
			{
				drawing.ᦀ(PdfFlagValue.ᜂ);
			}
		}

		private static void ApplyLineJoin(DrawContext drawing, Pen pen)
		{
			if (drawing == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ៅ\ue028ុ\ue029ើឿ", 11));
			}
			if (pen == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 11));
			}
			LineJoin lineJoin = pen.LineJoin;
			switch (lineJoin)
			{
			case LineJoin.Miter:
				drawing.ᦂ(AlignValue.ᜁ);
				break;
			case LineJoin.Bevel:
				drawing.ᦂ(AlignValue.ᜃ);
				break;
			case LineJoin.Round:
				drawing.ᦂ(AlignValue.ᜂ);
				break;
			case LineJoin.MiterClipped:
				drawing.ᦂ(AlignValue.ᜁ);
				break;
			}
		}

		private static void ApplyDashPattern(DrawContext drawing, Pen pen)
		{
			if (drawing == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("㖂㖃\ue003砄开砅砆砇砈", 12));
			}
			if (pen == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 12));
			}
			if (pen.DashStyle == DashStyle.Solid)
			{
				return;
			}
			float dashUnit = PdfNumberFormatter.ᜀ(pen.Width, LayoutMode.ᜆ);
			if (pen.DashStyle == DashStyle.Custom && pen.DashPattern != null)
			{
				float[] pattern = PdfObjectValue.ᜂ(pen.DashPattern, dashUnit);
				drawing.ᦄ(PdfObjectValue.ᜃ(pattern, pen.DashOffset));
				return;
			}
			drawing.ᦄ(PdfObjectValue.ᜂ(pen.DashStyle, dashUnit));
		}
	}
}
