using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanriVia;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class ElementPainter : IDrawable
	{
		public void StrokePolyline(Pen pen, PointF[] points)
		{
			this.StrokePoints(pen, points, false);
		}

		public void StrokePoints(Pen pen, PointF[] points, bool adjustWidth)
		{
			if (pen == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("~LH閲頷瀝\u0096頞礰ꉄ髥ꉦ블鉄", 12));
			}
			if (points == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("~LH閲頷瀝\u0096頺礸", 12));
			}
			int count = points.Length;
			if (count < 2)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 12));
			}
			if (PdfPaintWriter.IsPenVisible(this, pen))
			{
				return;
			}
			DrawContext drawContext = PdfPaintWriter.CreatePenDrawing(this, pen);
			if (adjustWidth && !(drawContext.GetLineWidth() > 1f))
			{
				float adjustment = (this.context != null) ? this.context.GetWidthAdjustment() : 0f;
				drawContext.SetLineWidth(drawContext.GetLineWidth() + adjustment);
			}
			if (drawContext != null && drawContext.GetColor() != null && drawContext.GetColor().Alpha() == 0)
			{
				return;
			}
			PointF pointF = points[0];
			this.DrawElements();
			for (int i = 1; i < count; i++)
			{
				PointF pointF2 = points[i];
				if (!this.hasStartDecoration)
				{
					this.GetSurface().DrawLine(pointF, pointF2, drawContext, this.GetGraphicsState());
				}
				else if (this.leadSegments != null && this.leadSegments.Length > 0)
				{
					foreach (LayoutSegment segment in this.leadSegments)
					{
						segment.Element().DrawLine(pointF, pointF2, drawContext, this.GetGraphicsState());
					}
				}
				if (this.fallbackRuns != null)
				{
					foreach (PageBox box in this.fallbackRuns)
					{
						box.CurrentPage().DrawLine(pointF, pointF2, drawContext, this.GetGraphicsState());
					}
				}
				if (this.endCaps != null)
				{
					foreach (PageFrame frame in this.endCaps)
					{
						frame.CurrentPage().DrawLine(pointF, pointF2, drawContext, this.GetGraphicsState());
					}
				}
				pointF = pointF2;
			}
			DrawContext capContext = new PdfConstants();
			capContext.SetColor(PdfPoint.FromColor(pen.Color));
			capContext.SetBrushStyle(PdfSymbol.Solid);
			float halfWidth = pen.Width / 2f;
			LineCap lineCap = pen.EndCap;
			if (count > 1 || lineCap == LineCap.Round)
			{
				this.DrawLineCap(lineCap, points, count - 2, count - 1, halfWidth, capContext);
			}
			lineCap = pen.StartCap;
			if (count > 1 || lineCap == LineCap.Round)
			{
				this.DrawLineCap(lineCap, points, 0, 1, halfWidth, capContext);
			}
		}

		public void StrokePath(Pen pen, GraphicsPath path)
		{
			if (pen == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("~LH閲頷瀝\u0096頞礰ꉄ髥ꉦ블鉄", 11));
			}
			if (path == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("~LH閲頷瀝\u0096頞礰ꉦ髦ꉭ髠ꉦ鉓鉪顁飦", 11));
			}
			if (PdfPaintWriter.IsPenVisible(this, pen))
			{
				return;
			}
			DrawContext drawContext = PdfPaintWriter.CreatePenDrawing(this, pen);
			if (drawContext != null && drawContext.GetColor() != null && drawContext.GetColor().Alpha() == 0)
			{
				return;
			}
			this.DrawElements();
			this.DrawPathOutline(path, drawContext);
		}

		public void StrokeOutline(Pen pen, PointF[] points)
		{
			if (pen == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("~LH閲頷瀝\u0096頞礰ꉄ髥ꉦ블鉄", 6));
			}
			if (points == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("~LH閲頷瀝\u0096頺礸", 6));
			}
			if (PdfPaintWriter.IsPenVisible(this, pen))
			{
				return;
			}
			DrawContext drawContext = PdfPaintWriter.CreatePenDrawing(this, pen);
			if (drawContext != null && drawContext.GetColor() != null && drawContext.GetColor().Alpha() == 0)
			{
				return;
			}
			this.DrawElements();
			if (!this.hasStartDecoration)
			{
				this.GetSurface().DrawPolygon(points, drawContext, this.GetGraphicsState());
			}
			else if (this.leadSegments != null && this.leadSegments.Length > 0)
			{
				foreach (LayoutSegment segment in this.leadSegments)
				{
					segment.Element().DrawPolygon(points, drawContext, this.GetGraphicsState());
				}
			}
			if (this.fallbackRuns != null)
			{
				foreach (PageBox box in this.fallbackRuns)
				{
					box.CurrentPage().DrawPolygon(points, drawContext, this.GetGraphicsState());
				}
			}
			if (this.endCaps != null)
			{
				foreach (PageFrame frame in this.endCaps)
				{
					frame.CurrentPage().DrawPolygon(points, drawContext, this.GetGraphicsState());
				}
			}
		}

		public void StrokeRectangle(Pen pen, RectangleF rectangle, float radiusX, float radiusY)
		{
			if (pen == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("~LH閲頷瀝\u0096頞礰ꉄ髥ꉦ블鉄", 7));
			}
			radiusX *= -1f;
			radiusY *= -1f;
			if (PdfPaintWriter.IsPenVisible(this, pen))
			{
				return;
			}
			DrawContext drawContext = PdfPaintWriter.CreatePenDrawing(this, pen);
			if (drawContext != null && drawContext.GetColor() != null && drawContext.GetColor().Alpha() == 0)
			{
				return;
			}
			this.DrawElements();
			if (!this.hasStartDecoration)
			{
				this.GetSurface().DrawRectangle(rectangle, radiusX, radiusY, drawContext, this.GetGraphicsState());
			}
			else if (this.leadSegments != null && this.leadSegments.Length > 0)
			{
				foreach (LayoutSegment segment in this.leadSegments)
				{
					segment.Element().DrawRectangle(rectangle, radiusX, radiusY, drawContext, this.GetGraphicsState());
				}
			}
			if (this.fallbackRuns != null)
			{
				foreach (PageBox box in this.fallbackRuns)
				{
					box.CurrentPage().DrawRectangle(rectangle, radiusX, radiusY, drawContext, this.GetGraphicsState());
				}
			}
			if (this.endCaps != null)
			{
				foreach (PageFrame frame in this.endCaps)
				{
					frame.CurrentPage().DrawRectangle(rectangle, radiusX, radiusY, drawContext, this.GetGraphicsState());
				}
			}
		}
	}
}
