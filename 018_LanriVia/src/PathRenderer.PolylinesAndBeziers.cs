/*
 * Three handlers turn polyline and Bezier records into drawing. Each reads a structure from the
 * record pointer and converts its points. If a path is open, the points are added to that path;
 * otherwise they are stroked with the current pen. Before stroking, each handler computes the
 * points' bounding box and skips drawing when the box meets an excluded area. Otherwise it applies
 * the matching layout segments (only while isActive), page boxes and page frames, draws, then
 * clears each with null. The two Bezier handlers also pass the record's points to
 * GdiNative.PolyBezierTo before the path and pen checks, so that call happens even when nothing is
 * stroked.
 */
using System;
using System.Drawing;
namespace LanriVia
{
	internal partial class PathRenderer : IPathRenderer
	{
		private void RenderPolyline(IntPtr recordPtr)
		{
			ShapeData shape = (ShapeData)this.ReadStructure(recordPtr, default(ShapeData));
			PointF[] points = this.ConvertRawPoints(shape.Points);
			// With an open path the points only extend that path and the method returns, so no
			// exclusion, segment, box or frame logic runs for path building.
			if (this.GetDeviceState().IsPathOpen())
			{
				this.GetDeviceState().GetPath().AddLines(points);
				return;
			}
			if (this.GetDeviceState().GetPen() == null)
			{
				return;
			}
			// The extremes are seeded so the first point replaces them. For points (2,5) and (8,1)
			// the bounds become X=2, Y=1, width 6, height 4.
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float minY = float.MaxValue;
			float maxY = float.MinValue;
			for (int i = 0; i < points.Length; i++)
			{
				PointF point = points[i];
				if (point.X < minX)
				{
					minX = point.X;
				}
				if (point.X > maxX)
				{
					maxX = point.X;
				}
				if (point.Y < minY)
				{
					minY = point.Y;
				}
				if (point.Y > maxY)
				{
					maxY = point.Y;
				}
			}
			RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
			bool excluded = false;
			// Only Y is shifted by the context's Y offset for the exclusion query; X is passed
			// unchanged. With offset 100 and bounds.Y 1, the query uses Y 101.
			if (this.renderContext.GetExcludedAreas().Count() > 0)
			{
				excluded = this.renderContext.GetExcludedAreas().Intersects(bounds.X, this.renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
			}
			if (excluded)
			{
				return;
			}
			if (this.isActive)
			{
				// This Find takes top Y, page index and height, an argument order unlike the
				// page-box and page-frame Find calls below.
				LayoutSegment[] segments = this.renderContext.GetSegments().Find(this.renderContext.GetOffsetY() + minY, this.renderContext.GetPageInfo().PageIndex, maxY - minY);
				this.ApplySegments(segments);
			}
			if (this.renderContext.GetPageBoxes().Count() > 0)
			{
				PageBox[] pageBoxes = this.renderContext.GetPageBoxes().Find(this.renderContext.GetPageInfo().PageIndex, bounds.X, this.renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
				this.ApplyPageBoxes(pageBoxes);
			}
			if (this.renderContext.GetPageFrames().Count() > 0)
			{
				PageFrame[] pageFrames = this.renderContext.GetPageFrames().Find(this.renderContext.GetPageInfo().PageIndex, bounds.X, this.renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
				this.ApplyPageFrames(pageFrames);
			}
			this.GetCanvas().DrawLines(this.GetDeviceState().GetPen(), points);
			// Segments are reset only under the same isActive condition that applied them. Boxes
			// and frames are always reset with null, even when none were applied.
			if (this.isActive)
			{
				this.ApplySegments(null);
			}
			this.ApplyPageBoxes(null);
			this.ApplyPageFrames(null);
		}
        private void RenderBezierCurves(IntPtr recordPtr)
		{
			PathData path = (PathData)this.ReadStructure(recordPtr, default(PathData));
			PointF[] points = this.ConvertIntPoints(path.Points);
			// GDI+ Bezier calls take a start point followed by three points per segment.
			// Prepending the current point makes a record of 3n points a valid 3n+1 array.
			PointF[] curvePoints = this.PrependCurrentPoint(points);
			// This native call receives the original integer points and count, not the converted
			// or prepended array.
			GdiNative.PolyBezierTo(this.GetDeviceState().GetHdc(), path.Points, path.Count);
			if (this.GetDeviceState().IsPathOpen())
			{
				this.GetDeviceState().GetPath().AddBeziers(curvePoints);
				return;
			}
			if (this.GetDeviceState().GetPen() == null)
			{
				return;
			}
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float minY = float.MaxValue;
			float maxY = float.MinValue;
			// The box covers the prepended start point and every control point, so it can be
			// larger than the drawn curve.
			for (int i = 0; i < curvePoints.Length; i++)
			{
				PointF point = curvePoints[i];
				if (point.X < minX)
				{
					minX = point.X;
				}
				if (point.X > maxX)
				{
					maxX = point.X;
				}
				if (point.Y < minY)
				{
					minY = point.Y;
				}
				if (point.Y > maxY)
				{
					maxY = point.Y;
				}
			}
			RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
			bool excluded = false;
			if (this.renderContext.GetExcludedAreas().Count() > 0)
			{
				excluded = this.renderContext.GetExcludedAreas().Intersects(bounds.X, this.renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
			}
			if (excluded)
			{
				return;
			}
			if (this.isActive)
			{
				float height = maxY - minY;
				LayoutSegment[] segments = this.renderContext.GetSegments().Find(this.renderContext.GetOffsetY() + minY, this.renderContext.GetPageInfo().PageIndex, height);
				this.ApplySegments(segments);
			}
			if (this.renderContext.GetPageBoxes().Count() > 0)
			{
				PageBox[] pageBoxes = this.renderContext.GetPageBoxes().Find(this.renderContext.GetPageInfo().PageIndex, bounds.X, this.renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
				this.ApplyPageBoxes(pageBoxes);
			}
			if (this.renderContext.GetPageFrames().Count() > 0)
			{
				PageFrame[] pageFrames = this.renderContext.GetPageFrames().Find(this.renderContext.GetPageInfo().PageIndex, bounds.X, this.renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
				this.ApplyPageFrames(pageFrames);
			}
			this.GetCanvas().DrawBeziers(this.GetDeviceState().GetPen(), curvePoints);
			if (this.isActive)
			{
				this.ApplySegments(null);
			}
			this.ApplyPageBoxes(null);
			this.ApplyPageFrames(null);
		}
        private void RenderMixedPath(IntPtr recordPtr)
		{
			ShapeData shape = (ShapeData)this.ReadStructure(recordPtr, default(ShapeData));
			PointF[] points = this.ConvertRawPoints(shape.Points);
			PointF[] curvePoints = this.PrependCurrentPoint(points);
			// When recorded points are enabled, points.Length+1 coordinate pairs are read, one
			// more than the record holds, to include the start point. Each read consumes two
			// doubles whether or not the points match.
			if (this.renderContext.GetPageInfo().UseRecordedPoints)
			{
				PointF[] recorded = new PointF[points.Length + 1];
				bool matches = true;
				for (int i = 0; i < recorded.Length; i++)
				{
					double x = this.renderContext.GetPageInfo().GetRecordedPoints().ReadNext();
					double y = this.renderContext.GetPageInfo().GetRecordedPoints().ReadNext();
					recorded[i] = new PointF((float)x, (float)y);
					if (i >= 1)
					{
						// Entry 0 is never compared. Entry i is checked against record point i-1
						// and must lie within 1.0 on both axes. Point (10,20) accepts a recorded
						// (10.4,19.7) but rejects (11.2,20), which keeps the converted points.
						matches = matches && Math.Abs(x - points[i - 1].X) < 1.0 && Math.Abs(y - points[i - 1].Y) < 1.0;
					}
				}
				if (matches)
				{
					curvePoints = recorded;
				}
			}
			// The native call uses integer points rebuilt from the shape data, so a recorded-point
			// substitution affects only GDI+ drawing.
			PointRecord[] devicePoints = this.ToIntPoints(shape.Points);
			GdiNative.PolyBezierTo(this.GetDeviceState().GetHdc(), devicePoints, shape.Count);
			if (this.GetDeviceState().IsPathOpen())
			{
				this.GetDeviceState().GetPath().AddBeziers(curvePoints);
				return;
			}
			if (this.GetDeviceState().GetPen() == null)
			{
				return;
			}
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float minY = float.MaxValue;
			float maxY = float.MinValue;
			for (int i = 0; i < curvePoints.Length; i++)
			{
				PointF point = curvePoints[i];
				if (point.X < minX)
				{
					minX = point.X;
				}
				if (point.X > maxX)
				{
					maxX = point.X;
				}
				if (point.Y < minY)
				{
					minY = point.Y;
				}
				if (point.Y > maxY)
				{
					maxY = point.Y;
				}
			}
			RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
			bool excluded = false;
			if (this.renderContext.GetExcludedAreas().Count() > 0)
			{
				excluded = this.renderContext.GetExcludedAreas().Intersects(bounds.X, this.renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
			}
			if (excluded)
			{
				return;
			}
			if (this.isActive)
			{
				float height = maxY - minY;
				LayoutSegment[] segments = this.renderContext.GetSegments().Find(this.renderContext.GetOffsetY() + minY, this.renderContext.GetPageInfo().PageIndex, height);
				this.ApplySegments(segments);
			}
			if (this.renderContext.GetPageBoxes().Count() > 0)
			{
				PageBox[] pageBoxes = this.renderContext.GetPageBoxes().Find(this.renderContext.GetPageInfo().PageIndex, bounds.X, this.renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
				this.ApplyPageBoxes(pageBoxes);
			}
			if (this.renderContext.GetPageFrames().Count() > 0)
			{
				PageFrame[] pageFrames = this.renderContext.GetPageFrames().Find(this.renderContext.GetPageInfo().PageIndex, bounds.X, this.renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
				this.ApplyPageFrames(pageFrames);
			}
			// curvePoints may be the recorded array here, so the stroke and the bounds above can
			// differ slightly from the record's own points.
			this.GetCanvas().DrawBeziers(this.GetDeviceState().GetPen(), curvePoints);
			if (this.isActive)
			{
				this.ApplySegments(null);
			}
			this.ApplyPageBoxes(null);
			this.ApplyPageFrames(null);
		}
	}
}
