using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Runtime.CompilerServices;

namespace LanriVia
{
	internal partial class PathRenderer : PageElementBase
	{
		public void DrawPolyline2(Pen pen, PointF[] points)
		{
            this.DrawSegmentRange(pen, points, false);
        }

		public void DrawSegmentRange(Pen pen, PointF[] points, bool adjustLineWidth)
		{
            int i, j, nPoints;
            IRenderContext penContext;
            PointF pointStart, pointEnd;
            IRenderContext fillingContext;
            float halfPenWidth;
            float extraWidth;
            LineCap penCap;

            if (pen == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("聒೎皔⃖敘簚ﻜ⒞㒠揢䗤瓦攨㎪栬䛮❰", 13));
            }

            if (points == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }

            nPoints = points.Length;

            if (nPoints < 2)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }

            if (PdfElementFactory.IsPenVisible(this, pen))
                return;

            penContext = PdfElementFactory.CreatePenElement(this, pen);

            if (adjustLineWidth && penContext.GetLineWidth() <= 1f)
            {
                extraWidth = this.canvasState != null ? this.canvasState.GetMinimumLineWidth() : 0f;
                penContext.SetLineWidth(penContext.GetLineWidth() + extraWidth);
            }

            if (penContext != null && penContext.GetColor() != null &&
                penContext.GetColor().GetAlpha() == 0)
                return;

            pointStart = points[0];

            this.RenderElements();

            for (i = 1; i < nPoints; ++i)
            {
                pointEnd = points[i];

                if (!this.isOutlineOnly)
                {
                    this.CurrentSection().DrawLine(pointStart, pointEnd, penContext,
                        this.ElementBounds());
                }
                else if (this.segments != null && this.segments.Length != 0)
                {
                    for (j = 0; j < this.segments.Length; j++)
                        this.segments[j].GetCanvas().DrawLine(pointStart, pointEnd,
                            penContext, this.ElementBounds());
                }

                if (this.bodyElements != null)
                {
                    for (j = 0; j < this.bodyElements.Length; j++)
                        this.bodyElements[j].GetCanvas().DrawLine(pointStart, pointEnd,
                            penContext, this.ElementBounds());
                }

                if (this.dashes != null)
                {
                    for (j = 0; j < this.dashes.Length; j++)
                        this.dashes[j].GetCanvas().DrawLine(pointStart, pointEnd,
                            penContext, this.ElementBounds());
                }

                pointStart = pointEnd;
            }

            fillingContext = new LayoutConstants2();
            fillingContext.SetColor(PdfColor.FromColor(pen.Color));
            fillingContext.SetTextStyle(TextStyle.Fill);

            halfPenWidth = pen.Width / 2f;
            penCap = pen.EndCap;

            if (nPoints > 1 || penCap == LineCap.Round)
                this.DrawLineCap(penCap, points, nPoints - 2, nPoints - 1,
                    halfPenWidth, fillingContext);

            penCap = pen.StartCap;

            if (nPoints > 1 || penCap == LineCap.Round)
                this.DrawLineCap(penCap, points, 0, 1, halfPenWidth, fillingContext);
        }

		public void DrawPath(Pen pen, GraphicsPath path)
		{
			IRenderContext penContext;

			if (pen == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

			if (path == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

			if (PdfElementFactory.IsPenVisible(this, pen))
				return;

			penContext = PdfElementFactory.CreatePenElement(this, pen);

			if (penContext != null && penContext.GetColor() != null &&
				penContext.GetColor().GetAlpha() == 0)
				return;

			this.RenderElements();
			this.StrokePath(path, penContext);
		}

		public void DrawDashedPolyline(Pen pen, PointF[] points)
		{
			IRenderContext penContext;
			int i;

			if (pen == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

			if (points == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

			if (PdfElementFactory.IsPenVisible(this, pen))
				return;

			penContext = PdfElementFactory.CreatePenElement(this, pen);

			if (penContext != null && penContext.GetColor() != null &&
				penContext.GetColor().GetAlpha() == 0)
				return;

			this.RenderElements();

			if (!this.isOutlineOnly)
			{
				this.CurrentSection().DrawLines(points, penContext, this.ElementBounds());
			}
			else if (this.segments != null && this.segments.Length != 0)
			{
				for (i = 0; i < this.segments.Length; i++)
					this.segments[i].GetCanvas().DrawLines(points, penContext,
						this.ElementBounds());
			}

			if (this.bodyElements != null)
			{
				for (i = 0; i < this.bodyElements.Length; i++)
					this.bodyElements[i].GetCanvas().DrawLines(points, penContext,
						this.ElementBounds());
			}

			if (this.dashes != null)
			{
				for (i = 0; i < this.dashes.Length; i++)
					this.dashes[i].GetCanvas().DrawLines(points, penContext,
						this.ElementBounds());
			}
		}

		public void DrawRectangleStroke(Pen pen, RectangleF rectangle, float width, float height)
		{
			IRenderContext penContext;
			int i;

			if (pen == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

			width *= -1f;
			height *= -1f;

			if (PdfElementFactory.IsPenVisible(this, pen))
				return;

			penContext = PdfElementFactory.CreatePenElement(this, pen);

			if (penContext != null && penContext.GetColor() != null &&
				penContext.GetColor().GetAlpha() == 0)
				return;

			this.RenderElements();

			if (!this.isOutlineOnly)
			{
				this.CurrentSection().DrawRectangle(rectangle, width, height, penContext,
					this.ElementBounds());
			}
			else if (this.segments != null && this.segments.Length != 0)
			{
				for (i = 0; i < this.segments.Length; i++)
					this.segments[i].GetCanvas().DrawRectangle(rectangle, width, height,
						penContext, this.ElementBounds());
			}

			if (this.bodyElements != null)
			{
				for (i = 0; i < this.bodyElements.Length; i++)
					this.bodyElements[i].GetCanvas().DrawRectangle(rectangle, width, height,
						penContext, this.ElementBounds());
			}

			if (this.dashes != null)
			{
				for (i = 0; i < this.dashes.Length; i++)
					this.dashes[i].GetCanvas().DrawRectangle(rectangle, width, height,
						penContext, this.ElementBounds());
			}
		}
	}
}
