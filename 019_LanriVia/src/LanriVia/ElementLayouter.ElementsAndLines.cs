/*
 * Provides the path, line and rectangle drawing entry points of the layouter. Every overload
 * except DrawRectAtWithWriter ends in one of three cores: RenderElements for segment paths,
 * DrawLineCore for single lines, or DrawRectCore for rectangles. The overloads differ only in
 * whether they pass a RenderContext and a clip rectangle, using null and RectangleF.Empty in their
 * place. Each core first offers the shape to a handler (RenderPolygon, RenderLine or RenderRegion)
 * and stops if that handler reports it handled the shape. Otherwise the core converts coordinates
 * to page space, writes the path between DrawElement and DrawOutline, and finishes with
 * CommitRepeatingPage.
 */
using System;

using System.Collections;

using System.Drawing;

using DradaVexPdf;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
		/// <summary>
		/// A null segments array throws before anything is written; this check runs again inside
		/// RenderElements.
		/// </summary>
		public void DrawElements(PointF location, PathSegment[] segments, RenderContext context)
		{
			if (segments == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			RenderElements(location, segments, context, System.Drawing.RectangleF.Empty);
		}

		public void DrawElementsInRect(PointF location, PathSegment[] segments, RectangleF clipRectangle)
		{
			if (segments == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			RenderElements(location, segments, null, clipRectangle);
		}

		/// <summary>
		/// Draws a path that starts at location. A Line segment contributes only its ThirdPoint as
		/// the end point. A Bezier segment contributes FirstPoint and SecondPoint as control points
		/// and ThirdPoint as the curve end. Segments of any other Kind are skipped in both loops
		/// below.
		/// </summary>
		public void RenderElements(PointF location, PathSegment[] segments, RenderContext context, RectangleF clipRectangle)
		{
			if (segments == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}
			// When RenderPolygon reports the path as handled, nothing else is written, including
			// the CommitRepeatingPage call at the end.
			if (RenderPolygon(location, segments, context, clipRectangle))
			{
				return;
			}
			RenderRectangleElement(context, clipRectangle);
			RenderCell(context, clipRectangle);
			// With a tiling on the context, the raw points are gathered before any conversion, so
			// ArrangeElement gets bounds in the caller's units. The points are the start, every
			// line end, and every Bezier control and end point. For example, a start, one line and
			// one Bezier give a list of 1 + 1 + 3 = 5 points.
			if (context != null && context.GetTiling() != null)
			{
				ArrayList pathPoints = new ArrayList();
				pathPoints.Add(location);
				for (int boundsIndex = 0; boundsIndex < segments.Length; boundsIndex++)
				{
					if (segments[boundsIndex].Kind == SegmentType.Line)
					{
						pathPoints.Add(segments[boundsIndex].ThirdPoint);
					}
					else if (segments[boundsIndex].Kind == SegmentType.Bezier)
					{
						pathPoints.Add(segments[boundsIndex].FirstPoint);
						pathPoints.Add(segments[boundsIndex].SecondPoint);
						pathPoints.Add(segments[boundsIndex].ThirdPoint);
					}
				}
				PointF[] pointArray = new PointF[pathPoints.Count];
				pathPoints.CopyTo(pointArray);
				RectangleF pathBounds = GetPathBounds(pointArray);
				ArrangeElement(context, pathBounds);
			}
			// The start point goes through ToPagePoint2 and then ToPagePoint. The segment points
			// below instead go through ToPageUnit on each coordinate and then ToPagePoint.
			location = ToPagePoint2(location);
			location = ToPagePoint(location);
			// DrawElement runs before EmitPoint writes the start, so its output precedes the path.
			// DrawOutline, ProcessElement and CommitRepeatingPage follow the last segment.
			DrawElement(context);
			EmitPoint(location);
			for (int segmentIndex = 0; segmentIndex < segments.Length; segmentIndex++)
			{
				if (segments[segmentIndex].Kind == SegmentType.Line)
				{
					PointF endPoint = segments[segmentIndex].ThirdPoint;
					endPoint.X = ToPageUnit(endPoint.X);
					endPoint.Y = ToPageUnit(endPoint.Y);
					endPoint = ToPagePoint(endPoint);
					WritePathPoint(endPoint);
				}
				else if (segments[segmentIndex].Kind == SegmentType.Bezier)
				{
					PointF firstControl = segments[segmentIndex].FirstPoint;
					firstControl.X = ToPageUnit(firstControl.X);
					firstControl.Y = ToPageUnit(firstControl.Y);
					firstControl = ToPagePoint(firstControl);
					PointF secondControl = segments[segmentIndex].SecondPoint;
					secondControl.X = ToPageUnit(secondControl.X);
					secondControl.Y = ToPageUnit(secondControl.Y);
					secondControl = ToPagePoint(secondControl);
					PointF curveEnd = segments[segmentIndex].ThirdPoint;
					curveEnd.X = ToPageUnit(curveEnd.X);
					curveEnd.Y = ToPageUnit(curveEnd.Y);
					curveEnd = ToPagePoint(curveEnd);
					AppendCurveSegment(firstControl, secondControl, curveEnd);
				}
			}
			// The subpath is closed only when a context reports cropping; without a context it
			// stays open.
			if (context != null && context.GetIsCropped())
			{
				this.ClosePath();
			}
			DrawOutline(context);
			ProcessElement(context);
			CommitRepeatingPage();
		}

		public void DrawElementsAt(float x, float y, PathSegment[] segments)
		{
			if (segments == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			RenderElements(new PointF(x, y), segments, null, System.Drawing.RectangleF.Empty);
		}

		public void DrawElementsAtWithWriter(float x, float y, PathSegment[] segments, RenderContext context)
		{
			if (segments == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			RenderElements(new PointF(x, y), segments, context, System.Drawing.RectangleF.Empty);
		}

		public void DrawElementsAtInRect(float x, float y, PathSegment[] segments, RectangleF clipRectangle)
		{
			if (segments == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			RenderElements(new PointF(x, y), segments, null, clipRectangle);
		}

		public void DrawElementsAtFull(float x, float y, PathSegment[] segments, RenderContext context, RectangleF clipRectangle)
		{
			if (segments == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			RenderElements(new PointF(x, y), segments, context, clipRectangle);
		}

		public void DrawLine(System.Drawing.PointF start, System.Drawing.PointF end)
		{
			this.DrawLineCore(start, end, null, RectangleF.Empty);
		}

		public void DrawLineWithWriter(System.Drawing.PointF start, System.Drawing.PointF end, RenderContext context)
		{
			this.DrawLineCore(start, end, context, RectangleF.Empty);
		}

		/// <summary>
		/// Draws one straight segment. Unless RenderLine handles it, both ends are converted with
		/// ToPagePoint2 and then ToPagePoint. The start is written with EmitPoint and the end with
		/// WritePathPoint.
		/// </summary>
		public void DrawLineCore(System.Drawing.PointF start, System.Drawing.PointF end, RenderContext context, RectangleF clipRectangle)
		{
			if (this.RenderLine(start, end, context, clipRectangle))
			{
				return;
			}
			// The rectangle and cell preparation and the later ProcessElement call are both gated
			// on HasRectangleTarget with the same arguments, so they stay paired. RenderElements
			// calls all three without this check.
			if (this.HasRectangleTarget(clipRectangle, context))
			{
				this.RenderRectangleElement(context, clipRectangle);
				this.RenderCell(context, clipRectangle);
			}
			start = this.ToPagePoint2(start);
			end = this.ToPagePoint2(end);
			start = this.ToPagePoint(start);
			end = this.ToPagePoint(end);
			this.DrawElement(context);
			this.EmitPoint(start);
			this.WritePathPoint(end);
			this.DrawOutline(context);
			if (this.HasRectangleTarget(clipRectangle, context))
			{
				this.ProcessElement(context);
			}
			CommitRepeatingPage();
		}

		/// <summary>
		/// The coordinate overloads only wrap their numbers in PointF values and add no checks of
		/// their own.
		/// </summary>
		public void DrawLineCoords(float x1, float y1, float x2, float y2)
		{
			PointF start = new PointF(x1, y1);
			PointF end = new PointF(x2, y2);
			this.DrawLineCore(start, end, null, RectangleF.Empty);
		}

		public void DrawLineCoordsWithWriter(float x1, float y1, float x2, float y2, RenderContext context)
		{
			PointF start = new PointF(x1, y1);
			PointF end = new PointF(x2, y2);
			this.DrawLineCore(start, end, context, RectangleF.Empty);
		}

		public void DrawLineCoordsFull(float x1, float y1, float x2, float y2, RenderContext context, RectangleF clipRectangle)
		{
			PointF start = new PointF(x1, y1);
			PointF end = new PointF(x2, y2);
			this.DrawLineCore(start, end, context, clipRectangle);
		}

		public void DrawRectCoords(float x, float y, float width, float height)
		{
			this.DrawRectCoordsFull(x, y, width, height, null, RectangleF.Empty);
		}

		public void DrawRectCoordsWithWriter(float x, float y, float width, float height, RenderContext context)
		{
			this.DrawRectCoordsFull(x, y, width, height, context, RectangleF.Empty);
		}

		public void DrawRectCoordsFull(float x, float y, float width, float height, RenderContext context, RectangleF clipRectangle)
		{
			this.DrawRectCore(new RectangleF(x, y, width, height), context, clipRectangle);
		}

		public void DrawRect(System.Drawing.RectangleF rectangle)
		{
			this.DrawRectCore(rectangle, null, RectangleF.Empty);
		}

		public void DrawRectWithWriter(System.Drawing.RectangleF rectangle, RenderContext context)
		{
			this.DrawRectCore(rectangle, context, RectangleF.Empty);
		}

		/// <summary>
		/// A width of exactly 0 returns before anything is written. Height is not checked here, and
		/// a negative width is not rejected.
		/// </summary>
		public void DrawRectCore(System.Drawing.RectangleF rectangle, RenderContext context, RectangleF clipRectangle)
		{
			if (rectangle.Width == 0f)
			{
				return;
			}
			if (this.RenderRegion(rectangle, context, clipRectangle))
			{
				return;
			}
			// A context whose zoom is exactly 0 hands the rectangle to RenderElement and skips
			// conversion, the outline and CommitRepeatingPage.
			if (context != null && context.GetZoom() == 0f)
			{
				this.RenderElement(rectangle, context);
				return;
			}
			// hasTarget is computed once, so the preparation step and the ProcessElement call
			// after the outline follow the same result.
			bool hasTarget = this.HasRectangleTarget(clipRectangle, context);
			if (hasTarget)
			{
				this.RenderRectangleElement(context, clipRectangle);
				this.RenderCell(context, clipRectangle);
			}
			// ArrangeElement gets the rectangle before ToPageRect and ToAbsoluteRectangle convert
			// it. Unlike in RenderElements, it runs whether or not the context has a tiling.
			this.ArrangeElement(context, rectangle);
			rectangle = this.ToPageRect(rectangle);
			rectangle = this.ToAbsoluteRectangle(rectangle);
			this.DrawElement(context);
			this.WriteRectangleBounds(rectangle);
			this.DrawOutline(context);
			if (hasTarget)
			{
				this.ProcessElement(context);
			}
			CommitRepeatingPage();
		}

		/// <summary>
		/// Builds the rectangle from location and size and passes it through DrawRectWithWriter
		/// with no context, so it reaches DrawRectCore.
		/// </summary>
		public void DrawRectAt(System.Drawing.PointF location, SizeF size)
		{
			this.DrawRectWithWriter(new RectangleF(location, size), null);
		}

		/// <summary>
		/// Unlike DrawRectAt, this calls DrawRectangle with the location and size as separate
		/// arguments instead of going through DrawRectCore.
		/// </summary>
		public void DrawRectAtWithWriter(System.Drawing.PointF location, SizeF size, RenderContext context)
		{
			this.DrawRectangle(location, size, context, RectangleF.Empty);
		}
	}
}
