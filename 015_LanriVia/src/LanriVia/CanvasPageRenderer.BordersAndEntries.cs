namespace LanriVia
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using DradaVexPdf;

	/// <summary>
	/// Renders the content of a canvas page
	/// </summary>
	internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
	{
		#region Internal methods

		#region Draw the borders of a rectangle with border attributes

		/// <summary>
		/// Draw the border of a given rectangle using the given render context
		/// </summary>
		/// <param name="drawRect"></param>
		/// <param name="renderElementBorders"></param>
		internal void DrawBorderedShape(RectangleF drawRect, IRenderContext renderElementBorders)
		{
			PointF[] borderPoints = null;
			IRenderContext borderLines = null;

			LayoutState borders = renderElementBorders.ᤍ();
			PdfPaintStyle lineStyle = renderElementBorders.sm();

			// draw the whole border as a single rectangle
			if (borders.ᜎ() && lineStyle.ᜊ())
			{
				float topWidth = borders.ᜍ();

				// adjust the draw area - the area should be reduced by half of the border size to be inside the rectangle
				drawRect.X += topWidth / 2;
				drawRect.Y += topWidth / 2;
				drawRect.Width -= topWidth;
				drawRect.Height -= topWidth;

				renderElementBorders.ru();

				IRenderContext canvasBorderLines = this.CreateDefaultContext();
				canvasBorderLines.ᤄ(renderElementBorders.ᤃ());
				canvasBorderLines.rv(topWidth);
				canvasBorderLines.sa(PdfColor.ᜀ(lineStyle.ᜆ()));
				canvasBorderLines.ry(PdfColor.ᜀ());

				this.ᠸ(drawRect, canvasBorderLines);
				return;
			}

			// otherwise each border side is drawn as a separate quadrilateral

			// first get the points of the border lines from the contour of the rectangle
			borderPoints = LanriVia.EnumHelper.ᜀ(drawRect, borders.ᜉ(), borders.ᜌ(), borders.ᜊ(), borders.ᜋ());

			// create a line polygon
			borderLines = this.CreateDefaultContext();
			borderLines.sa(PdfColor.ᜀ());
			borderLines.rv(0);

			if (borders.ᜉ() > 0)
			{
				// change the color to the border color of this side
				borderLines.ry(PdfColor.ᜀ(renderElementBorders.sm().ᜆ()));
				this.DrawQuadrilateral(borderLines, borderPoints[3], borderPoints[0], borderPoints[4], borderPoints[7]);
			}

			if (borders.ᜌ() > 0)
			{
				// change the color to the border color of this side
				borderLines.ry(PdfColor.ᜀ(renderElementBorders.sm().ᜉ()));
				this.DrawQuadrilateral(borderLines, borderPoints[0], borderPoints[1], borderPoints[5], borderPoints[4]);
			}

			if (borders.ᜊ() > 0)
			{
				// change the color to the border color of this side
				borderLines.ry(PdfColor.ᜀ(renderElementBorders.sm().ᜇ()));
				this.DrawQuadrilateral(borderLines, borderPoints[1], borderPoints[2], borderPoints[6], borderPoints[5]);
			}

			if (borders.ᜋ() > 0)
			{
				// change the color to the border color of this side
				borderLines.ry(PdfColor.ᜀ(renderElementBorders.sm().ᜈ()));
				this.DrawQuadrilateral(borderLines, borderPoints[2], borderPoints[6], borderPoints[7], borderPoints[3]);
			}
		}
		#endregion

		#region Draw polyline of a contour
		/// <summary>
		/// Draw a filled quadrilateral defined by the four given points
		/// </summary>
		/// <param name="context"></param>
		/// <param name="point1"></param>
		/// <param name="point2"></param>
		/// <param name="point3"></param>
		/// <param name="point4"></param>
		public void DrawQuadrilateral(IRenderContext context, PointF point1, PointF point2, PointF point3, PointF point4)
		{
			if (context == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("必汑沕襕\x11勈場",19));
			}

			PointF[] points = new PointF[4];
			points[0] = point1; points[1] = point2; points[2] = point3; points[3] = point4;
			this.DrawPolygon(points, context, RectangleF.Empty);
		}

		/// <summary>
		/// Draw the polygon defined by the given points using the given render context
		/// </summary>
		/// <param name="points"></param>
		/// <param name="context"></param>
		/// <param name="bounds"> </param>
		private void DrawPolygon(PointF[] points, IRenderContext context, RectangleF bounds)
		{
			if (points == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 13));
			}

			PointF point;
			PointF pagePoint;

			if (this.DrawPoints(points, context, bounds))
			{
				return;
			}

			this.ᜅ(context, bounds);
			this.RenderBox(context, bounds);
			this.ᜆ(context, context.rx());
			this.ᜅ(context, context.rz());

			// move to the starting point
			point = points[0];
			point.X = this.ᜏ(point.X);
			point.Y = this.ᜏ(point.Y);
			pagePoint = this.ᜅ(point);

			this.ᜆ(pagePoint);

			for (int i = 1; i < points.Length; i++)
			{
				point = points[i];

				point.X = this.ᜏ(point.X);
				point.Y = this.ᜏ(point.Y);
				pagePoint = this.ᜅ(point);

				this.ᜇ(pagePoint);
			}

			this.ᜈ();

			this.ᜋ(context);
			this.ᜑ(context);
			this.FinishPage();
		}

		#endregion

		private double ComputeRemainingWidth(float width, StyleInfo style, IRenderContext context)
		{
			LayoutState outer = alx(context);
			LayoutState inner = alw(context);
			width = this.ᜏ(width);
			return width - (this.ᜏ(outer.ᜋ()) + this.ᜏ(outer.ᜌ()) + this.ᜏ(inner.ᜌ()) + this.ᜏ(inner.ᜋ()));
		}

		/// <summary>
		/// Get the bounding rectangle of the polygon defined by the points in the given array
		/// </summary>
		/// <param name="points"></param>
		/// <returns></returns>
		private RectangleF GetPathBounds(PointF[] points)
		{
			byte[] pointTypes;
			// closed polygon
			PointF[] polygonPoints;
			polygonPoints = new PointF[points.Length + 1];
			points.CopyTo(polygonPoints, 0);
			polygonPoints[polygonPoints.Length - 1] = polygonPoints[0];

			// a byte for each point
			pointTypes = new byte[points.Length + 1];
			pointTypes[0] = (byte)PathPointType.Start;
			for (int i = 1; i < pointTypes.Length; i++)
			{
				pointTypes[i] = (byte)PathPointType.Line;
			}

			GraphicsPath path = new GraphicsPath(polygonPoints, pointTypes);
			path.CloseFigure();

			return path.GetBounds();
		}

		#endregion

		/// <summary>
		/// Notify the listener of the given render command
		/// </summary>
		internal void OnStateChanged(RenderCommand command)
		{
			if (this.Renderer != null)
			{
				this.Renderer(this, command);
			}
		}

		static CanvasPageRenderer()
		{
			blackBrush = PdfColor.ᜀ(Color.FromArgb(0, 0, 0));
		}

		#region Private classes

		internal class ChildEntry
		{
			public PointF Origin;
			public SizeF Extent;
			public IPdfElement Style;
			public RectangleF Bounds;

			public ChildEntry()
			{
			}
		}

		internal class ElementEntry
		{
			public PointF Origin;
			public SizeF Extent;
			public IPdfElement Style;
			public RectangleF Bounds;

			public ElementEntry()
			{
			}
		}

		private class LayoutBlock
		{
			public int Index;
			public double Width;
			public double Height;
			public bool IsVisible;
			public bool IsClosed2;
			public double Opacity2;
			public double Rotation2;
			public TransformMatrix Transform = new TransformMatrix();
			public PointList StartPoints = new PointList();
			public PointList EndPoints = new PointList();
			public int LastIndex2 = -1;
			public Hashtable PropertyCache = new Hashtable();

			public LayoutBlock(int index, double width, double height)
			{
				this.Index = index;
				this.Width = width;
				this.Height = height;
			}

			public bool IsVisible2
			{
				get { return this.IsVisible; }
				set { this.IsVisible = value; }
			}

			public bool IsClosed
			{
				get { return this.IsClosed2; }
				set { this.IsClosed2 = value; }
			}

			public double Opacity
			{
				get { return this.Opacity2; }
				set { this.Opacity2 = value; }
			}

			public double Rotation
			{
				get { return this.Rotation2; }
				set { this.Rotation2 = value; }
			}

			public int LastIndex
			{
				get { return this.LastIndex2; }
				set { this.LastIndex2 = value; }
			}
		}

		#endregion
	}
}
