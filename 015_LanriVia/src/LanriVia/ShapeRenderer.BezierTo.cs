/*
 * Replays recorded Bezier-curve records in two point formats onto the output canvas. Each method
 * reads its record, converts and transforms the points, and passes the record points to the GDI
 * device through PolyBezierTo. It then either appends the curves to an open path or, when a pen is
 * selected, strokes them on the canvas. Before stroking, the curve's bounding box is checked
 * against skip areas and used to look up border segments, background layers and cells. These stay
 * set only for the draw call and are cleared afterwards.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// Plays back recorded drawing commands on the output canvas
	/// </summary>
	internal partial class ShapeRenderer : RendererBase
	{
		/// <summary>
		/// Draws a Bezier record given with full size points
		/// </summary>
		/// <param name="record"></param>
		private void AppendClippedBeziers(IntPtr record)
		{
			// ReadRecord takes a default instance to fix the struct type, and its result is cast
			// back to it.
			BezierSegment segment = (BezierSegment)ReadRecord(record, default(BezierSegment));
			PointF[] points = ConvertPoints(segment.Points);
			PointF[] transformed = TransformPoints(points);
			// The device is given the untransformed record points on every call, before the
			// open-path and pen checks, so it receives the curve even when nothing is stroked on
			// the canvas.
			GdiNative.PolyBezierTo(CurrentState().DeviceHandle(), segment.Points, segment.Count);

			// inside an open path the curves only extend the path
			if (CurrentState().IsPathOpen())
			{
				// The transformed curves go only to the path builder, and the method returns
				// before any bounds or lookup work.
				CurrentState().PathBuilder().AddBeziers(transformed);
				return;
			}

			// Without a pen there is nothing to stroke, so the curve stops here after the device
			// call.
			if (CurrentState().CurrentPen() == null)
				return;

			// measure the curve bounds
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float minY = float.MaxValue;
			float maxY = float.MinValue;
			foreach (PointF point in transformed)
			{
				if (point.Y < minY)
					minY = point.Y;
				if (point.X < minX)
					minX = point.X;
				if (point.Y > maxY)
					maxY = point.Y;
				if (point.X > maxX)
					maxX = point.X;
			}

			// Bounds span every control point, not only the drawn curve; for points (10,20),
			// (30,5) and (15,40) this gives X=10, Y=5, Width=20, Height=35.
			RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
			bool skipped = false;
			// The vertical offset is added to Y, so the lookup runs in the context's offset
			// coordinates; a curve whose box falls in a skip area is not drawn.
			if (renderContext.SkipAreas().Count() > 0)
				skipped = renderContext.SkipAreas().Contains((double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);

			if (skipped)
				return;

			if (clipEnabled)
			{
				// Top and bottom come out equal to minY and maxY above; only the vertical extent
				// and the page index select the border segments.
				float top = float.MaxValue;
				float bottom = float.MinValue;
				foreach (PointF point in transformed)
				{
					if (point.Y < top)
						top = point.Y;
					if (point.Y > bottom)
						bottom = point.Y;
				}

				float height = bottom - top;
				BorderSegment[] borderSegments = renderContext.BorderSegments().Find((double)(renderContext.OffsetY() + top), renderContext.State().PageIndex, (double)height);
				SetBorderSegments(borderSegments);
			}

			// Background layers and cells are matched by page and the full offset box, and stay
			// set only for the DrawBeziers call below.
			if (renderContext.BackgroundLayers().Count() > 0)
			{
				BackgroundLayer[] layers = renderContext.BackgroundLayers().Find(renderContext.State().PageIndex, (double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				SetBackgroundLayers(layers);
			}

			if (renderContext.Cells().Count() > 0)
			{
				Cell[] cells = renderContext.Cells().Find(renderContext.State().PageIndex, (double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				SetCells(cells);
			}

			Canvas().DrawBeziers(CurrentState().CurrentPen(), transformed);

			// Border segments are cleared only under clipEnabled, matching where they were set,
			// while layers and cells are cleared on every stroked call.
			if (clipEnabled)
				SetBorderSegments((BorderSegment[])null);
			SetBackgroundLayers((BackgroundLayer[])null);
			SetCells((Cell[])null);
		}

		/// <summary>
		/// Draws a Bezier record given with compact points
		/// </summary>
		/// <param name="record"></param>
		private void AppendHatchedBeziers(IntPtr record)
		{
			// Follows the same flow as AppendClippedBeziers, except that the record holds compact
			// points and recorded points may replace the transformed ones.
			PathRecordAlt segment = (PathRecordAlt)ReadRecord(record, default(PathRecordAlt));
			PointF[] points = ConvertCompactPoints(segment.Points);
			PointF[] transformed = TransformPoints(points);

			// use the recorded points when they continue the record points
			if (renderContext.State().HasRecordedPoints)
			{
				// The reader is advanced by points.Length + 1 pairs whether or not they match.
				// Entry 0 is never compared, and entry i must lie within one unit of compact point
				// i-1 on each axis. With three compact points, four pairs are read and pairs 1 to
				// 3 are compared.
				PointF[] recorded = new PointF[points.Length + 1];
				bool matches = true;
				for (int i = 0; i < recorded.Length; i++)
				{
					double x = renderContext.State().PointReader().ReadDouble();
					double y = renderContext.State().PointReader().ReadDouble();
					recorded[i] = new PointF((float)x, (float)y);
					if (i >= 1 && matches)
						matches = Math.Abs(x - points[i - 1].X) < 1d && Math.Abs(y - points[i - 1].Y) < 1d;
				}

				// On a full match the recorded points, one longer than the compact set, are used
				// as they are, without passing through TransformPoints.
				if (matches)
					transformed = recorded;
			}

			// The GDI call needs PathPoint values, so the compact points are converted apart from
			// the PointF list.
			PathPoint[] pathPoints = ToPathPoints(segment.Points);
			GdiNative.PolyBezierTo(CurrentState().DeviceHandle(), pathPoints, segment.Count);

			// inside an open path the curves only extend the path
			if (CurrentState().IsPathOpen())
			{
				CurrentState().PathBuilder().AddBeziers(transformed);
				return;
			}

			if (CurrentState().CurrentPen() == null)
				return;

			// measure the curve bounds
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float minY = float.MaxValue;
			float maxY = float.MinValue;
			foreach (PointF point in transformed)
			{
				if (point.Y < minY)
					minY = point.Y;
				if (point.X < minX)
					minX = point.X;
				if (point.Y > maxY)
					maxY = point.Y;
				if (point.X > maxX)
					maxX = point.X;
			}

			RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
			bool skipped = false;
			if (renderContext.SkipAreas().Count() > 0)
				skipped = renderContext.SkipAreas().Contains((double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);

			if (skipped)
				return;

			if (clipEnabled)
			{
				float top = float.MaxValue;
				float bottom = float.MinValue;
				foreach (PointF point in transformed)
				{
					if (point.Y < top)
						top = point.Y;
					if (point.Y > bottom)
						bottom = point.Y;
				}

				float height = bottom - top;
				BorderSegment[] borderSegments = renderContext.BorderSegments().Find((double)(renderContext.OffsetY() + top), renderContext.State().PageIndex, (double)height);
				SetBorderSegments(borderSegments);
			}

			if (renderContext.BackgroundLayers().Count() > 0)
			{
				BackgroundLayer[] layers = renderContext.BackgroundLayers().Find(renderContext.State().PageIndex, (double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				SetBackgroundLayers(layers);
			}

			if (renderContext.Cells().Count() > 0)
			{
				Cell[] cells = renderContext.Cells().Find(renderContext.State().PageIndex, (double)bounds.X, (double)(renderContext.OffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				SetCells(cells);
			}

			Canvas().DrawBeziers(CurrentState().CurrentPen(), transformed);

			if (clipEnabled)
				SetBorderSegments((BorderSegment[])null);
			SetBackgroundLayers((BackgroundLayer[])null);
			SetCells((Cell[])null);
		}
	}
}
