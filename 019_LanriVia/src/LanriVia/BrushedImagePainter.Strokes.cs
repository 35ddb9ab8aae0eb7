/*
 * Strokes polylines, path outlines and polygons for the painter. Each public method validates its
 * pen and points. It returns without output when PdfContentBuilder.IsPenVisible reports true or
 * when the stroke's item alignment has zero items. It then calls ProcessDrawQueue before any
 * drawing, so queued work is emitted first. Drawing goes to the primary renderer, or to the
 * Segments fragment pages in fallback mode, and to every textItems and imageItems page in either
 * case.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class BrushedImagePainter : RenderBase
	{
		/// <summary>
		/// Forwards with A_2 false, so the stroke zoom is never widened.
		/// </summary>
		public override void DrawPolyline(Pen A_0, PointF[] A_1)
		{
			DrawStroke(A_0, A_1, false);
		}

		/// <summary>
		/// Draws each consecutive point pair as its own segment, then line caps at both ends, and
		/// needs at least two points. When A_2 is set and the stroke zoom is at most 1, the
		/// CurrentPath width is added to the zoom; for example, a zoom of 0.5 with a width of 2
		/// becomes 2.5.
		/// </summary>
		public void DrawStroke(Pen A_0, PointF[] A_1, bool A_2)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}

			if (A_1 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}

			int pointCount = A_1.Length;
			if (pointCount < 2)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}

			if (PdfContentBuilder.IsPenVisible(this, A_0))
			{
				return;
			}

			RenderContext stroke = PdfContentBuilder.CreateStroke(this, A_0);
			if (A_2 && stroke.GetZoom() <= 1f)
			{
				float extraWidth;
				if (CurrentPath != null)
				{
					extraWidth = CurrentPath.GetWidth();
				}
				else
				{
					extraWidth = 0f;
				}

				stroke.SetZoom(stroke.GetZoom() + extraWidth);
			}

			if (stroke != null && stroke.GetItemAlignment() != null && stroke.GetItemAlignment().GetItemCount() == 0)
			{
				return;
			}

			PointF start = A_1[0];
			ProcessDrawQueue();
			// Three points give two segments, p0-p1 and p1-p2, because start advances to end after
			// each one.
			for (int i = 1; i < pointCount; i++)
			{
				PointF end = A_1[i];
				if (!UseFallbackRenderer)
				{
					Renderer().DrawLineCore(start, end, stroke, GetBounds());
				}
				else if (Segments != null && Segments.Length != 0)
				{
					foreach (TextFragment segment in Segments)
					{
						segment.Page.DrawLineCore(start, end, stroke, GetBounds());
					}
				}

				if (textItems != null)
				{
					foreach (TableCell item in textItems)
					{
						item.Page.DrawLineCore(start, end, stroke, GetBounds());
					}
				}

				if (imageItems != null)
				{
					foreach (TableColumn item in imageItems)
					{
						item.Page.DrawLineCore(start, end, stroke, GetBounds());
					}
				}

				start = end;
			}

			// Caps use their own context, coloured with the pen colour, and half the pen width; a
			// width of 4 gives 2.
			CanvasSettings capContext = new CanvasSettings();
			capContext.SetShadow(PdfColor2.FromColor(A_0.Color));
			capContext.SetDivider(StrokeDefaults.Default);
			float halfWidth = A_0.Width / 2f;
			LineCap cap = A_0.EndCap;
			if (pointCount > 1 || cap == LineCap.Round)
			{
				// The end cap is shaped from the last two points.
				DrawLineEnds(cap, A_1, pointCount - 2, pointCount - 1, halfWidth, capContext);
			}

			cap = A_0.StartCap;
			if (pointCount > 1 || cap == LineCap.Round)
			{
				// The start cap is shaped from the first two points.
				DrawLineEnds(cap, A_1, 0, 1, halfWidth, capContext);
			}
		}

		/// <summary>
		/// Uses the same validation as DrawStroke, but passes the whole path to RenderPath and adds
		/// no caps.
		/// </summary>
		public override void DrawPathOutline(Pen A_0, GraphicsPath A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}

			if (A_1 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}

			if (PdfContentBuilder.IsPenVisible(this, A_0))
			{
				return;
			}

			RenderContext stroke = PdfContentBuilder.CreateStroke(this, A_0);
			if (stroke != null && stroke.GetItemAlignment() != null && stroke.GetItemAlignment().GetItemCount() == 0)
			{
				return;
			}

			ProcessDrawQueue();
			RenderPath(A_1, stroke);
		}

		/// <summary>
		/// Unlike DrawStroke there is no minimum point count; the full array goes to
		/// DrawPolygonInBounds with the painter bounds as the clip.
		/// </summary>
		public void DrawDecorations(Pen A_0, PointF[] A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}

			if (A_1 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}

			if (PdfContentBuilder.IsPenVisible(this, A_0))
			{
				return;
			}

			RenderContext stroke = PdfContentBuilder.CreateStroke(this, A_0);
			if (stroke != null && stroke.GetItemAlignment() != null && stroke.GetItemAlignment().GetItemCount() == 0)
			{
				return;
			}

			ProcessDrawQueue();
			if (!UseFallbackRenderer)
			{
				Renderer().DrawPolygonInBounds(A_1, stroke, GetBounds());
			}
			else if (Segments != null && Segments.Length != 0)
			{
				foreach (TextFragment segment in Segments)
				{
					segment.Page.DrawPolygonInBounds(A_1, stroke, GetBounds());
				}
			}

			if (textItems != null)
			{
				foreach (TableCell item in textItems)
				{
					item.Page.DrawPolygonInBounds(A_1, stroke, GetBounds());
				}
			}

			if (imageItems != null)
			{
				foreach (TableColumn item in imageItems)
				{
					item.Page.DrawPolygonInBounds(A_1, stroke, GetBounds());
				}
			}
		}
	}
}
