/*
 * Holds one path segment as a mutable value: a SegmentType kind plus three points. Constructors
 * that take two or three points (as PointF values or as float pairs) set the kind to Bezier, and
 * the two-point forms copy the second point into the third. Constructors that take one point set
 * the kind to Line, store that point in ThirdPoint and zero the other two. The properties read and
 * write the fields without checks, so the kind and the points can be changed separately after
 * construction.
 */
using System.Runtime.CompilerServices;
using System.Drawing;

namespace LanriVia
{
	internal struct PathSegment
	{
		public SegmentType Kind
		{
			get
			{
				return this.kind;
			}
			set
			{
				this.kind = value;
			}
		}

		public PointF FirstPoint
		{
			get
			{
				return this.firstPoint;
			}
			set
			{
				this.firstPoint = value;
			}
		}

		public PointF SecondPoint
		{
			get
			{
				return this.secondPoint;
			}
			set
			{
				this.secondPoint = value;
			}
		}

		public PointF ThirdPoint
		{
			get
			{
				return this.thirdPoint;
			}
			set
			{
				this.thirdPoint = value;
			}
		}

		public PathSegment(PointF firstPoint, PointF secondPoint, PointF thirdPoint)
		{
			this.firstPoint = firstPoint;
			this.secondPoint = secondPoint;
			this.thirdPoint = thirdPoint;
			this.kind = SegmentType.Bezier;
		}

		/// <summary>
		/// With two points the third repeats the second, so (0,0) and (5,5) give the points (0,0),
		/// (5,5) and (5,5).
		/// </summary>
		public PathSegment(PointF firstPoint, PointF secondPoint)
		{
			this.firstPoint = firstPoint;
			this.secondPoint = secondPoint;
			this.thirdPoint = secondPoint;
			this.kind = SegmentType.Bezier;
		}

		public PathSegment(PointF point)
		{
			this.firstPoint = new PointF(0f, 0f);
			this.secondPoint = new PointF(0f, 0f);
			this.thirdPoint = point;
			this.kind = SegmentType.Line;
		}

		public PathSegment(float x1, float y1, float x2, float y2, float x3, float y3)
		{
			this.firstPoint = new PointF(x1, y1);
			this.secondPoint = new PointF(x2, y2);
			this.thirdPoint = new PointF(x3, y3);
			this.kind = SegmentType.Bezier;
		}

		public PathSegment(float x1, float y1, float x2, float y2)
		{
			this.firstPoint = new PointF(x1, y1);
			this.secondPoint = new PointF(x2, y2);
			this.thirdPoint = new PointF(x2, y2);
			this.kind = SegmentType.Bezier;
		}

		public PathSegment(float x, float y)
		{
			this.firstPoint = new PointF(0f, 0f);
			this.secondPoint = new PointF(0f, 0f);
			this.thirdPoint = new PointF(x, y);
			this.kind = SegmentType.Line;
		}

		private PointF firstPoint;

		private PointF secondPoint;

		private PointF thirdPoint;

		private SegmentType kind;
	}
}
