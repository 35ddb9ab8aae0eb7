/*
 * Flushes this painter's pending path to every output target, and draws round or triangular line
 * caps and horizontally fitted text. Output goes to the engine, or with a start decoration to each
 * lead segment's element, and then to every page box and page frame. DrawElements runs only after
 * containerEnded is set and clears it at the end. LayoutSegment stores a span with its size and
 * source, gives the renderer of that source, and tests vertical ranges against its span.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing;
using DradaVexPdf;
namespace LanriVia
{
	internal partial class ElementPainter : IDrawable
	{
		private void DrawElements()
		{
			// Nothing is pending until a container has ended, so any call before that returns at
			// once.
			if (!containerEnded)
			{
				return;
			}
			// A set containerStarted flag is consumed here in place of rendering outlined runs.
			if (containerStarted)
			{
				containerStarted = false;
			}
			else
			{
				RenderRunsWithOutline();
			}
			RenderRunsWithStyle();
			// One path, built with the canvas transform, goes to the engine or to every segment
			// from the context (not the leadSegments field), and then to every page box and frame.
			PdfPathBuilder path = new PdfPathBuilder();
			path.ApplyTransform(Canvas.Transform);
			if (!hasStartDecoration)
			{
				Engine.ApplyPath(path);
			}
			else
			{
				LayoutSegment[] segments = context.GetSegments().ToArray();
				if (segments != null && segments.Length > 0)
				{
					foreach (LayoutSegment segment in segments)
					{
						segment.Element.ApplyPath(path);
					}
				}
			}
			PageBox[] pageBoxes = context.GetPageBoxes().ToArray();
			if (pageBoxes != null)
			{
				foreach (PageBox pageBox in pageBoxes)
				{
					pageBox.CurrentPage.ApplyPath(path);
				}
			}
			PageFrame[] pageFrames = context.GetPageFrames().ToArray();
			if (pageFrames != null)
			{
				foreach (PageFrame pageFrame in pageFrames)
				{
					pageFrame.CurrentPage.ApplyPath(path);
				}
			}
			// Only an identity canvas transform reaches DrawPath, while the flushes below run
			// either way.
			if (Canvas.Transform.IsIdentity)
			{
				DrawPath();
			}
			if (!hasStartDecoration)
			{
				Engine.Flush();
			}
			else
			{
				LayoutSegment[] segments = context.GetSegments().ToArray();
				if (segments != null && segments.Length > 0)
				{
					foreach (LayoutSegment segment in segments)
					{
						segment.Element.Flush();
					}
				}
			}
			if (pageBoxes != null)
			{
				foreach (PageBox pageBox in pageBoxes)
				{
					pageBox.CurrentPage.Flush();
				}
			}
			if (pageFrames != null)
			{
				foreach (PageFrame pageFrame in pageFrames)
				{
					pageFrame.CurrentPage.Flush();
				}
			}
			// Clearing the flag makes repeat calls no-ops until the next container ends.
			containerEnded = false;
		}
		private void DrawLineCap(System.Drawing.Drawing2D.LineCap cap, System.Drawing.PointF[] points, int previousIndex, int endIndex, float width, DrawContext drawContext)
		{
			// Only Round and Triangle caps draw, so any other LineCap value leaves the line end
			// bare.
			switch (cap)
			{
				case System.Drawing.Drawing2D.LineCap.Round:
					if (!hasStartDecoration)
					{
						Engine.FillCircle(points[endIndex], width, 0f, 0f, drawContext);
					}
					else if (leadSegments != null && leadSegments.Length > 0)
					{
						foreach (LayoutSegment segment in leadSegments)
						{
							segment.Element.FillCircle(points[endIndex], width, 0f, 0f, drawContext);
						}
					}
					if (fallbackRuns != null)
					{
						foreach (PageBox pageBox in fallbackRuns)
						{
							pageBox.CurrentPage.FillCircle(points[endIndex], width, 0f, 0f, drawContext);
						}
					}
					if (endCaps != null)
					{
						foreach (PageFrame pageFrame in endCaps)
						{
							pageFrame.CurrentPage.FillCircle(points[endIndex], width, 0f, 0f, drawContext);
						}
					}
					break;
				case System.Drawing.Drawing2D.LineCap.Triangle:
					// The triangle follows the last segment's direction: its two base corners are
					// offset perpendicular by width, and its tip extends along the line by width.
					// From previous (0,0) to end (10,0) with width 2 the unit vector is (1,0),
					// giving left (10,-2), tip (12,0) and right (10,2).
					System.Drawing.PointF end = points[endIndex];
					System.Drawing.PointF previous = points[previousIndex];
					float endX = end.X;
					float endY = end.Y;
					float dx = endX - previous.X;
					float dy = endY - previous.Y;
					float length = (float)System.Math.Sqrt((double)(dx * dx + dy * dy));
					float unitX = dx / length;
					float unitY = dy / length;
					float perpendicularX = unitY * width;
					float perpendicularY = unitX * width;
					System.Drawing.PointF left = new System.Drawing.PointF(endX + perpendicularX, endY - perpendicularY);
					System.Drawing.PointF right = new System.Drawing.PointF(endX - perpendicularX, endY + perpendicularY);
					System.Drawing.PointF tip = new System.Drawing.PointF(endX + perpendicularY, endY + perpendicularX);
					System.Drawing.PointF[] triangle = new System.Drawing.PointF[3];
					triangle[0] = left;
					triangle[1] = tip;
					triangle[2] = right;
					if (!hasStartDecoration)
					{
						Engine.FillPolygon(triangle, drawContext);
					}
					else if (leadSegments != null && leadSegments.Length > 0)
					{
						foreach (LayoutSegment segment in leadSegments)
						{
							segment.Element.FillPolygon(triangle, drawContext);
						}
					}
					if (fallbackRuns != null)
					{
						foreach (PageBox pageBox in fallbackRuns)
						{
							pageBox.CurrentPage.FillPolygon(triangle, drawContext);
						}
					}
					if (endCaps != null)
					{
						foreach (PageFrame pageFrame in endCaps)
						{
							pageFrame.CurrentPage.FillPolygon(triangle, drawContext);
						}
					}
					break;
			}
		}
		private void DrawText(string text, IFont font, System.Drawing.RectangleF bounds, DrawContext drawContext)
		{
			int key = 16;
			// A null text, font or context throws before anything is measured.
			if (text == null)
			{
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("检㹢探賤⹴汥⡭瑳湲⹧獥灬瑩⼩纖畲湯睤⼨爯档敥癩⹥散敲▴≾畢汩≤畨牏档敥換畨牏敦灳慛⭴灟獯獬≪敤慬≹檳莠", key));
			}
			if (font == null)
			{
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("檠攢楤橦瑨瑦礪獲穮礪穪湬畯樺穦祬氮瑢眠瑨礮瑦⁬湡⁤眠瑨", key));
			}
			if (drawContext == null)
			{
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("檠攢楤橦瑨瑦礪獲牱穮硢瑩爪畯樺畮祬氮瑢眠瑨礮瑦⁬楤橦瑨瑦礪獲穮礪穪湬畯樺穦祬氮瑢", key));
			}
			// With a start decoration but no lead segments, the size stays empty and no scaling is
			// set.
			System.Drawing.SizeF textSize = System.Drawing.SizeF.Empty;
			if (!hasStartDecoration)
			{
				textSize = Engine.MeasureText(text, font, drawContext);
			}
			else if (leadSegments != null && leadSegments.Length > 0)
			{
				textSize = leadSegments[0].Element.MeasureText(text, font, drawContext);
			}
			// Text that fits, or a width that is not positive or is at least 2.1474836E+09, keeps
			// the current scaling, and nothing is painted here.
			if (bounds.Width > 0f && bounds.Width < 2.1474836E+09f && textSize.Width > bounds.Width)
			{
				// This is a percent of full width: text 200 wide in bounds 150 gives 75, which is
				// rounded before being set.
				float scaling = bounds.Width / textSize.Width * 100f;
				scaling = PdfNumberFormatter.Round(scaling);
				drawContext.SetHorizontalScaling(scaling);
			}
		}
	}
	internal class LayoutSegment
	{
		private ImageSize source;
		private int index;
		private double top;
		private double left;
		private double spanHeight;
		private double spanWidth;
		private double offsetX;
		private double offsetY;
		private double width;
		private double height;
		private DocumentSettings settings;
		private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
		private bool enabled = true;
		public LayoutSegment(ImageSize source, DocumentSettings settings, double top, double left, double spanHeight, double spanWidth, double offsetX, double offsetY, double width, double height, System.Drawing.RectangleF bounds, int index)
		{
			this.source = source;
			this.settings = settings;
			this.top = top;
			this.left = left;
			this.spanHeight = spanHeight;
			this.spanWidth = spanWidth;
			this.offsetX = offsetX;
			this.offsetY = offsetY;
			this.width = width;
			this.height = height;
			this.bounds = bounds;
			this.index = index;
		}
		public int Index
		{
			get
			{
				return index;
			}
		}
		public double Width
		{
			get
			{
				return width;
			}
		}
		public double Height
		{
			get
			{
				return height;
			}
		}
		public TextLayoutEngine Element
		{
			get
			{
				// The as cast yields null rather than throwing when the renderer is not a
				// TextLayoutEngine.
				return source.GetRenderer() as TextLayoutEngine;
			}
		}
		/// <summary>
		/// The range is tested against the half-open span [top, top+spanHeight). It overlaps when
		/// its start lies inside, its end lies strictly inside, or it covers the span. With top 100
		/// and spanHeight 50, start 80 with length 30 overlaps, start 80 with length 20 ends at 100
		/// and does not, and start 150 does not.
		/// </summary>
		public bool Overlaps(double start, double length)
		{
			if (start >= top && start < top + spanHeight)
			{
				return true;
			}
			if (start + length > top && start + length < top + spanHeight)
			{
				return true;
			}
			if (start < top && start + length >= top + spanHeight)
			{
				return true;
			}
			return false;
		}
	}
}
