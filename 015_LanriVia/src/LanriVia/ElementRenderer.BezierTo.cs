/*
 * Replays Bézier curve records onto a GDI device context and the page's path or clip state. Each
 * handler copies a native record into a struct and converts its points, with PrependCurrentPoint
 * adding to them. It always sends the curve to the device first. If a path is open, the curve only
 * joins that path. Otherwise, with a clip path present, it tests the curve's bounding box against
 * opaque areas, draws overlapping clip regions, bands and decorations, then appends the curve to
 * the clip path.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	internal partial class ElementRenderer : CanvasBase
	{
		/// <summary>
		/// Handles a record whose points are in native form, passing segment.Points straight to
		/// PolyBezierTo.
		/// </summary>
		private void RenderPathSegments(IntPtr A_0)
		{
			BezierSegment segment = default(BezierSegment);
			segment = (BezierSegment)CopyStructureFields(A_0, segment);
			PointF[] bezierPoints = NativePointsToPointF(segment.Points);
			PointF[] points = PrependCurrentPoint(bezierPoints);
			// Runs before every early return below, so the device context gets the curve even when
			// nothing else is recorded.
			GdiNative.PolyBezierTo(GetCache().GetDeviceContext(), segment.Points, segment.Count);

			// While a path is open the curve only extends it; bounds, covering and clip work are
			// skipped.
			if (GetCache().IsPathOpen())
			{
				GetCache().GetCurrentPath().AddBeziers(points);
				return;
			}

			if (GetCache().GetClipPath() == null)
				return;

			// compute the bounding box
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float minY = float.MaxValue;
			float maxY = float.MinValue;

			// For points (10,20), (30,5) and (25,40) this gives minX 10, maxX 30, minY 5 and maxY
			// 40, so the bounds are (10, 5, 20, 35).
			for (int i = 0; i < points.Length; i++)
			{
				PointF point = points[i];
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
			bool covered = false;
			// Every tracker query shifts Y by GetPageOffsetY while passing X unchanged; a curve
			// fully covered by opaque areas returns before any drawing or clip append.
			if (renderContext.GetOpaqueAreas().Count() > 0)
			{
				covered = renderContext.GetOpaqueAreas().Covers((double)bounds.X, (double)(renderContext.GetPageOffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
			}

			if (covered)
				return;

			// Clip regions are looked up only by the curve's vertical band (start Y plus height)
			// and page index, not by its X extent.
			if (clipEnabled)
			{
				float newMinY = float.MaxValue;
				float newMaxY = float.MinValue;
				for (int i = 0; i < points.Length; i++)
				{
					PointF point = points[i];
					if (point.Y < newMinY)
						newMinY = point.Y;
					if (point.Y > newMaxY)
						newMaxY = point.Y;
				}

				float bandHeight = newMaxY - newMinY;
				ClipRegion[] regions = renderContext.GetClipRegions().FindInBand((double)(renderContext.GetPageOffsetY() + newMinY), renderContext.GetState().PageIndex, (double)bandHeight);
				RenderElements(regions);
			}

			if (renderContext.GetBandTracker().Count() > 0)
			{
				BandRun[] bands = renderContext.GetBandTracker().FindIntersecting(renderContext.GetState().PageIndex, (double)bounds.X, (double)(renderContext.GetPageOffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				RenderElements(bands);
			}

			if (renderContext.GetDecorationTracker().Count() > 0)
			{
				DecorationRun[] decorations = renderContext.GetDecorationTracker().FindIntersecting(renderContext.GetState().PageIndex, (double)bounds.X, (double)(renderContext.GetPageOffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				RenderElements(decorations);
			}

			// The curve joins the clip path only after the overlapping clip regions, bands and
			// decorations have been drawn.
			GetClipTracker().AppendBeziers(GetCache().GetClipPath(), points);

			if (clipEnabled)
			{
				RenderElements((ClipRegion[])null);
			}

			// The same RenderElements overloads run again with null after the append, in the same
			// order as above.
			RenderElements((BandRun[])null);
			RenderElements((DecorationRun[])null);
		}

		/// <summary>
		/// Follows the same steps for a record with float points, but may take its path points from
		/// the coordinate stream.
		/// </summary>
		private void RenderFlattenedPath(IntPtr A_0)
		{
			FlattenedSegment segment = default(FlattenedSegment);
			segment = (FlattenedSegment)CopyStructureFields(A_0, segment);
			PointF[] bezierPoints = FloatPointsToPointF(segment.Points);
			PointF[] points = PrependCurrentPoint(bezierPoints);

			// Reads bezierPoints.Length + 1 coordinate pairs, two values each; with 3 curve points
			// that is 4 pairs or 8 values, read whether or not they match.
			if (renderContext.GetState().HasCoordinateStream)
			{
				PointF[] streamPoints = new PointF[bezierPoints.Length + 1];
				bool matches = true;
				for (int i = 0; i < streamPoints.Length; i++)
				{
					double x = renderContext.GetState().GetCoordinateReader().ReadValue();
					double y = renderContext.GetState().GetCoordinateReader().ReadValue();
					streamPoints[i] = new PointF((float)x, (float)y);
					// Pair 0 lines up with the point PrependCurrentPoint adds and is not compared;
					// pair i is checked against bezierPoints[i - 1].
					if (i >= 1)
					{
						matches = matches
							&& Math.Abs(x - bezierPoints[i - 1].X) < 1d
							&& Math.Abs(y - bezierPoints[i - 1].Y) < 1d;
					}
				}

				// The stream points replace the converted points only if every compared X and Y
				// lies within 1 unit.
				if (matches)
					points = streamPoints;
			}

			// The device gets the record's own points, even when the stream points were taken for
			// the path and bounds.
			NativePoint[] nativePoints = FloatPointsToNative(segment.Points);
			GdiNative.PolyBezierTo(GetCache().GetDeviceContext(), nativePoints, segment.Count);

			if (GetCache().IsPathOpen())
			{
				GetCache().GetCurrentPath().AddBeziers(points);
				return;
			}

			if (GetCache().GetClipPath() == null)
				return;

			// compute the bounding box
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float minY = float.MaxValue;
			float maxY = float.MinValue;

			for (int i = 0; i < points.Length; i++)
			{
				PointF point = points[i];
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
			bool covered = false;
			if (renderContext.GetOpaqueAreas().Count() > 0)
			{
				covered = renderContext.GetOpaqueAreas().Covers((double)bounds.X, (double)(renderContext.GetPageOffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
			}

			if (covered)
				return;

			if (clipEnabled)
			{
				float newMinY = float.MaxValue;
				float newMaxY = float.MinValue;
				for (int i = 0; i < points.Length; i++)
				{
					PointF point = points[i];
					if (point.Y < newMinY)
						newMinY = point.Y;
					if (point.Y > newMaxY)
						newMaxY = point.Y;
				}

				float bandHeight = newMaxY - newMinY;
				ClipRegion[] regions = renderContext.GetClipRegions().FindInBand((double)(renderContext.GetPageOffsetY() + newMinY), renderContext.GetState().PageIndex, (double)bandHeight);
				RenderElements(regions);
			}

			if (renderContext.GetBandTracker().Count() > 0)
			{
				BandRun[] bands = renderContext.GetBandTracker().FindIntersecting(renderContext.GetState().PageIndex, (double)bounds.X, (double)(renderContext.GetPageOffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				RenderElements(bands);
			}

			if (renderContext.GetDecorationTracker().Count() > 0)
			{
				DecorationRun[] decorations = renderContext.GetDecorationTracker().FindIntersecting(renderContext.GetState().PageIndex, (double)bounds.X, (double)(renderContext.GetPageOffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				RenderElements(decorations);
			}

			GetClipTracker().AppendBeziers(GetCache().GetClipPath(), points);

			if (clipEnabled)
			{
				RenderElements((ClipRegion[])null);
			}

			RenderElements((BandRun[])null);
			RenderElements((DecorationRun[])null);
		}
	}
}
