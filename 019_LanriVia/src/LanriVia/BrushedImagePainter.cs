using DradaVexPdf;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class BrushedImagePainter : RenderBase
	{
		private bool IsClosed;

		private bool hasCache;

		private bool UseFallbackRenderer;

		private bool clipEnabled;

		private GraphicsPath clipPath;

		private Region cachedRegion;

		private TextFragment[] Segments;

		private TableCell[] textItems;

		private TableColumn[] imageItems;

		private Image backBuffer;

		private ElementWalker canvas;

		private CanvasContent pageContext;

		private RenderContext CurrentPath;

		private Graphics graphics;

		private Region clipRegion;

		private Thickness renderState;

		private bool IsFlattened = true;

		public ElementWalker Canvas()
		{
			return canvas;
		}

		public ElementLayouter Renderer()
		{
			return pageContext as ElementLayouter;
		}

		public Graphics CurrentGraphics()
		{
			return graphics;
		}

		public void SetLineItems(TextFragment[] items)
		{
			Segments = items;
		}

		public void SetTextItems(TableCell[] items)
		{
			textItems = items;
		}

		public void SetImageItems(TableColumn[] items)
		{
			imageItems = items;
		}

		private RectangleF GetBounds()
		{
			return RectangleF.Empty;
		}

		public Matrix GetTransform()
		{
			return CurrentGraphics().Transform;
		}

		public override void SetTransform(Matrix transform)
		{
			CurrentGraphics().Transform = transform;
			MarkLayoutDirty();
		}

		public float GetPageScale()
		{
			return CurrentGraphics().PageScale;
		}

		public override void SetPageScale(float scale)
		{
			CurrentGraphics().PageScale = scale;
			if (CurrentGraphics().PageScale == 1f)
			{
				return;
			}
			Matrix previousTransform = GetTransform();
			try
			{
				Matrix matrix = new Matrix();
				matrix.Scale(CurrentGraphics().PageScale, CurrentGraphics().PageScale);
				CurrentGraphics().Transform = matrix;
				MarkLayoutDirty();
			}
			finally
			{
				CurrentGraphics().Transform = previousTransform;
			}
		}

		public GraphicsUnit GetPageUnit()
		{
			return CurrentGraphics().PageUnit;
		}

		public override void SetPageUnit(GraphicsUnit unit)
		{
			CurrentGraphics().PageUnit = unit;
		}

		public BrushedImagePainter(ElementWalker canvas, CanvasContent pageContext)
			: this(canvas, pageContext, null)
		{
		}

		public BrushedImagePainter(ElementWalker canvas, CanvasContent pageContext, RenderContext renderContext)
		{
			if (renderContext != null && renderContext.GetOptions() != null)
			{
				hasCache = renderContext.GetOptions().HasCache;
				UseFallbackRenderer = renderContext.GetOptions().UseFallbackRenderer;
			}
			if (canvas == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("/)?4HNH9", 11));
			}
			if (!hasCache && !UseFallbackRenderer && pageContext == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("/)?4HNH9", 11));
			}
			this.canvas = canvas;
			this.pageContext = pageContext;
			CurrentPath = renderContext;
		}

		public override GraphicsContainer BeginContainer2()
		{
			ResetElements();
			IsClosed = true;
			return CurrentGraphics().BeginContainer();
		}

		public override GraphicsContainer BeginContainerWithRect(RectangleF destination, RectangleF source, GraphicsUnit unit)
		{
			ResetElements();
			return CurrentGraphics().BeginContainer(destination, source, unit);
		}

		public override void ClearPage(Color color)
		{
			CurrentGraphics().Clip = clipRegion;
			CurrentGraphics().Clear(color);
			using (Brush brush = new SolidBrush(color))
			{
				RectangleF[] rectangles = new RectangleF[] { CurrentGraphics().ClipBounds };
				FillRectangles(brush, rectangles);
			}
		}

		public override void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
		{
			if (pen == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			startAngle *= -1f;
			sweepAngle *= -1f;
			if (PdfContentBuilder.IsPenVisible(this, pen))
			{
				return;
			}
			RenderContext context = PdfContentBuilder.CreateStroke(this, pen);
			if (context != null && context.GetItemAlignment() != null && context.GetItemAlignment().GetItemCount() == 0)
			{
				return;
			}
			ProcessDrawQueue();
			if (!UseFallbackRenderer)
			{
				Renderer().LayoutAndDrawLines(rect, startAngle, sweepAngle, context, GetBounds());
			}
			else if (Segments != null && Segments.Length != 0)
			{
				TextFragment[] segments = Segments;
				for (int i = 0; i < segments.Length; i++)
				{
					segments[i].Page.LayoutAndDrawLines(rect, startAngle, sweepAngle, context, GetBounds());
				}
			}
			if (textItems != null)
			{
				TableCell[] cells = textItems;
				for (int i = 0; i < cells.Length; i++)
				{
					cells[i].Page.LayoutAndDrawLines(rect, startAngle, sweepAngle, context, GetBounds());
				}
			}
			if (imageItems != null)
			{
				TableColumn[] columns = imageItems;
				for (int i = 0; i < columns.Length; i++)
				{
					columns[i].Page.LayoutAndDrawLines(rect, startAngle, sweepAngle, context, GetBounds());
				}
			}
		}

		public void RenderPoints(Pen pen, PointF[] points)
		{
			if (pen == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			if (points == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			if (points.Length < 4)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			if (PdfContentBuilder.IsPenVisible(this, pen))
			{
				return;
			}
			RenderContext context = PdfContentBuilder.CreateStroke(this, pen);
			if (context != null && context.GetItemAlignment() != null && context.GetItemAlignment().GetItemCount() == 0)
			{
				return;
			}
			int pointsPerSegment = 3;
			int index = 0;
			PointF start = points[index];
			index++;
			ProcessDrawQueue();
			while (index + pointsPerSegment <= points.Length)
			{
				PointF control1 = points[index];
				index++;
				PointF control2 = points[index];
				index++;
				PointF end = points[index];
				index++;
				if (!UseFallbackRenderer)
				{
					Renderer().RenderQuad(start, control1, control2, end, context, GetBounds());
				}
				else if (Segments != null && Segments.Length != 0)
				{
					TextFragment[] segments = Segments;
					for (int i = 0; i < segments.Length; i++)
					{
						segments[i].Page.RenderQuad(start, control1, control2, end, context, GetBounds());
					}
				}
				if (textItems != null)
				{
					TableCell[] cells = textItems;
					for (int i = 0; i < cells.Length; i++)
					{
						cells[i].Page.RenderQuad(start, control1, control2, end, context, GetBounds());
					}
				}
				if (imageItems != null)
				{
					TableColumn[] columns = imageItems;
					for (int i = 0; i < columns.Length; i++)
					{
						columns[i].Page.RenderQuad(start, control1, control2, end, context, GetBounds());
					}
				}
				start = end;
			}
		}

		public override void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPie(x, y, width, height, startAngle, sweepAngle);
				FillPath(brush, path);
			}
		}

		public override void FillEllipse(Brush brush, RectangleF rect)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddEllipse(rect);
				FillPath(brush, path);
			}
		}

		public override void DrawPie(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPie(rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
				DrawPathOutline(pen, path);
			}
		}

		public override void DrawEllipse(Pen pen, RectangleF rect)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddEllipse(rect);
				DrawPathOutline(pen, path);
			}
		}

		public override void DrawBeziers(Pen pen, PointF[] points)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddBeziers(points);
				DrawPathOutline(pen, path);
			}
		}

		public override void DrawRectangles(Pen pen, RectangleF[] rects)
		{
			foreach (RectangleF rect in rects)
			{
				DrawRectangle(pen, rect);
			}
		}

		public override void DrawString(string text, Font font, Brush brush, RectangleF layout, StringFormat format)
		{
			DrawGlyphs(text, null, false, font, null, false, brush, layout, format, 0f, false, RectangleF.Empty);
		}
	}
}
