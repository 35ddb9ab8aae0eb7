using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
	internal partial class TextLayoutEngine : LayoutBase, IImageLayout
	{
		public void DrawLayoutText(RectangleF bounds, float startAngle, float sweepAngle, DrawContext context, RectangleF clipBounds)
		{
			if (this.RenderSpanBox(bounds, startAngle, sweepAngle, context, clipBounds))
			{
				return;
			}
			if (context != null)
			{
				context.SetLayoutBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, Math.Min(bounds.Height, this.GetMaxHeight(bounds.Y))));
				PageGraphics pageGraphics = this.GetCurrentGraphics() as PageGraphics;
				if (pageGraphics != null)
				{
					context.SetResourceName(this.resources.GetResourceRegistry().Register(pageGraphics));
				}
			}
			this.ApplyTransform(context, bounds);
			bounds = this.ToPageCoordinates(bounds);
			bounds = this.FlipVertically(bounds);
			ArrayList arrayList = this.CreateArcCurves(bounds.X, bounds.Y + bounds.Height, bounds.X + bounds.Width, bounds.Y, startAngle, sweepAngle);
			if (arrayList.Count == 0)
			{
				return;
			}
			float[] array = (float[])arrayList[0];
			if (this.HasClipRegion(clipBounds, context))
			{
				this.WriteElementBounds(context, clipBounds);
				this.DrawBorders(context, clipBounds);
			}
			if (context != null)
			{
				this.ApplyOpacity(context.GetOpacity());
			}
			this.BeginPath(context);
			this.MoveTo(array[0], array[1]);
			for (int num = 0; num < arrayList.Count; num++)
			{
				array = (float[])arrayList[num];
				this.WriteMatrix(array[2], array[3], array[4], array[5], array[6], array[7]);
			}
			if (context != null)
			{
				PdfPoint fillColor = context.GetFillColor();
				if (!fillColor.IsTransparent() || context.GetFillPattern() != null)
				{
					this.WriteNewLine();
				}
			}
			this.PaintPath(context);
			if (this.HasClipRegion(clipBounds, context))
			{
				this.ProcessElement(context);
			}
			this.EndElement();
		}

		public void DrawTextWithCanvas(float x, float y, float width, float height, float startAngle, float sweepAngle, DrawContext context)
		{
			this.DrawTextInRectWithCanvas(new RectangleF(x, y, width, height), startAngle, sweepAngle, context);
		}

		public void DrawTextBox(float x, float y, float width, float height, float startAngle, float sweepAngle)
		{
			this.DrawTextWithCanvas(x, y, width, height, startAngle, sweepAngle, null);
		}

		public void DrawTextInRect(RectangleF bounds, float startAngle, float sweepAngle)
		{
			this.DrawTextInRectWithCanvas(bounds, startAngle, sweepAngle, null);
		}

		public void DrawTextInRectWithCanvas(RectangleF bounds, float startAngle, float sweepAngle, DrawContext context)
		{
			this.DrawTextCore(bounds, startAngle, sweepAngle, context, RectangleF.Empty);
		}

		public void DrawTextCore(RectangleF bounds, float startAngle, float sweepAngle, DrawContext context, RectangleF clipBounds)
		{
			if (this.RenderSpanBox(bounds, startAngle, sweepAngle, context, clipBounds))
			{
				return;
			}
			if (context != null)
			{
				context.SetLayoutBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, Math.Min(bounds.Height, this.GetMaxHeight(bounds.Y))));
				PageGraphics pageGraphics = this.GetCurrentGraphics() as PageGraphics;
				if (pageGraphics != null)
				{
					context.SetResourceName(this.resources.GetResourceRegistry().Register(pageGraphics));
				}
			}
			this.ApplyTransform(context, bounds);
			bounds = this.ToPageCoordinates(bounds);
			bounds = this.FlipVertically(bounds);
			ArrayList arrayList = this.CreateArcCurves(bounds.X, bounds.Y + bounds.Height, bounds.X + bounds.Width, bounds.Y, startAngle, sweepAngle);
			if (arrayList.Count == 0)
			{
				return;
			}
			float[] array = (float[])arrayList[0];
			if (this.HasClipRegion(clipBounds, context))
			{
				this.WriteElementBounds(context, clipBounds);
				this.DrawBorders(context, clipBounds);
			}
			if (context != null)
			{
				this.ApplyOpacity(context.GetOpacity());
			}
			this.BeginPath(context);
			this.MoveTo(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
			this.WriteXY(array[0], array[1]);
			for (int num = 0; num < arrayList.Count; num++)
			{
				array = (float[])arrayList[num];
				this.WriteMatrix(array[2], array[3], array[4], array[5], array[6], array[7]);
			}
			this.WriteNewLine();
			this.PaintPath(context);
			if (this.HasClipRegion(clipBounds, context))
			{
				this.ProcessElement(context);
			}
			this.EndElement();
		}

		public string FormatText(float x, float y, float width, float height, string text, IFont font, DrawContext context)
		{
			int num = 16;
			if (text == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			if (font == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			return this.FitTextCore(new RectangleF(x, y, width, height), text, font, context, RectangleF.Empty);
		}

		public string FormatTextSimple(float x, float y, float width, float height, string text, IFont font)
		{
			return this.FitTextCore(new RectangleF(x, y, width, height), text, font, null, RectangleF.Empty);
		}

		public string FormatTextWithBounds(float x, float y, float width, float height, string text, IFont font, RectangleF clipBounds)
		{
			int num = 17;
			if (text == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			if (font == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			return this.FitTextCore(new RectangleF(x, y, width, height), text, font, null, clipBounds);
		}

		public string FormatTextWithCanvas(float x, float y, float width, float height, string text, IFont font, DrawContext context, RectangleF clipBounds)
		{
			int num = 5;
			if (text == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			if (font == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			return this.FitTextCore(new RectangleF(x, y, width, height), text, font, context, clipBounds);
		}

		public string FormatTextInWidth(float x, float y, float width, string text, IFont font, DrawContext context, RectangleF clipBounds)
		{
			int num = 6;
			if (text == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			if (font == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			SizeF sizeF = this.MeasureText(text, font, width, context);
			return this.FitTextCore(new RectangleF(x, y, width, sizeF.Height), text, font, context, clipBounds);
		}

		public string FormatTextInBox(PointF location, SizeF size, string text, IFont font)
		{
			int num = 16;
			if (text == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			if (font == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			return this.FitTextCore(new RectangleF(location, size), text, font, null, RectangleF.Empty);
		}

		public string FormatTextInBoxWithCanvas(PointF location, SizeF size, string text, IFont font, DrawContext context)
		{
			int num = 0;
			if (text == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			if (font == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			return this.FitTextCore(new RectangleF(location, size), text, font, context, RectangleF.Empty);
		}

		public string FormatTextInBoxBounds(PointF location, SizeF size, string text, IFont font, RectangleF clipBounds)
		{
			int num = 5;
			if (text == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			if (font == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			return this.FitTextCore(new RectangleF(location, size), text, font, null, clipBounds);
		}

		public string FormatTextInWidthAt(PointF location, float width, string text, IFont font, DrawContext context)
		{
			int num = 10;
			if (text == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			if (font == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			SizeF sizeF = this.MeasureText(text, font, width, context);
			RectangleF rectangleF = new RectangleF(location, new SizeF(width, sizeF.Height));
			return this.FitTextCore(rectangleF, text, font, context, RectangleF.Empty);
		}

		public string FormatTextInBoxClipped(PointF location, SizeF size, string text, IFont font, RectangleF clipBounds, DrawContext context)
		{
			int num = 3;
			if (text == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			if (font == null)
			{
				throw new Exception(global::DradaVexPdf.PdfDocumentControl.DecryptString("尦䭨貪ī閬置㫰㓲黴〶", num));
			}
			return this.FitTextCore(new RectangleF(location, size), text, font, context, clipBounds);
		}
	}
}
