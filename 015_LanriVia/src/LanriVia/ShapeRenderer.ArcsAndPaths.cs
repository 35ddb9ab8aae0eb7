/*
 * Replays arc, close-figure and fill-path records along two routes: managed drawing (a
 * GraphicsPath from ᜇ().agm(), or direct drawing through ᜉ()) and native GdiNative calls on the
 * handle from ᜇ().agf(). DrawSegment derives a centre, a start angle and a negative sweep from the
 * record, then either appends the arc, with an optional leading line, to the path or draws it at
 * once. Each direct draw first checks renderContext coverage, installs border segments, background
 * layers and cells for the shape's bounds, draws, and then clears them with null. DrawPath fills
 * the path built by the earlier calls and then drops it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class ShapeRenderer : RendererBase
	{
		private void DrawSegment(IntPtr record, bool connectToCurrent)
		{
			ArcGeometry arc = (ArcGeometry)this.ᜃ(record, typeof(ArcGeometry));
			RectangleF bounds = this.ᜃ(PointData.ᜉ(arc.ᜀ));
			// The arc's centre is the midpoint of its bounding rectangle, and both angles are
			// measured from it.
			float centerX = (float)(bounds.Left + bounds.Right) / 2f;
			float centerY = (float)(bounds.Top + bounds.Bottom) / 2f;
			PointF startPoint = this.ᜃ(PathPoint.ᜂ(arc.ᜁ));
			PointF endPoint = this.ᜃ(PathPoint.ᜂ(arc.ᜂ));
			float startAngle = this.ᜃ(centerX, centerY, startPoint.X, startPoint.Y);
			float sweepAngle = this.ᜃ(centerX, centerY, endPoint.X, endPoint.Y);
			sweepAngle -= startAngle;
			// A zero or positive difference has 360 subtracted, so the arc runs with a negative
			// sweep: start 30 and end 90 give 60, then -300; start 90 and end 30 stay at -60;
			// equal angles give a full -360 circle.
			sweepAngle = sweepAngle < 0f ? sweepAngle : sweepAngle - 360f;

			PointF lineStart = PointF.Empty;
			PointF lineEnd = PointF.Empty;
			// With connectToCurrent, a straight segment is prepared from the point given by
			// ᜇ().ᜟ() to the arc's start, to match the native ArcTo call at the end.
			if (connectToCurrent)
			{
				lineStart = this.ᜃ(this.ᜇ().ᜟ());
				lineEnd = this.ᜃ(PointData.ᜊ(arc.ᜀ), PathPoint.ᜃ(arc.ᜁ));
				lineEnd = this.ᜃ(lineEnd);
			}

			// When ᜇ().ᜠ() holds, the geometry is only appended to the path, line before arc;
			// otherwise it is drawn at once, but only if agl() is non-null.
			if (this.ᜇ().ᜠ())
			{
				if (connectToCurrent)
				{
					this.ᜇ().agm().AddLine(lineStart, lineEnd);
				}
				this.ᜇ().agm().AddArc(bounds, startAngle, sweepAngle);
			}
			else if (this.ᜇ().agl() != null)
			{
				if (connectToCurrent)
				{
					PointF[] linePoints = new PointF[] { lineStart, lineEnd };
					// The maxima start at the lowest float value, so negative coordinates are
					// handled without widening the rectangle toward the origin.
					float minX = float.MaxValue;
					float maxX = float.MinValue;
					float minY = float.MaxValue;
					float maxY = float.MinValue;
					for (int i = 0; i < linePoints.Length; i++)
					{
						PointF point = linePoints[i];
						if (point.Y < minY)
						{
							minY = point.Y;
						}
						if (point.X < minX)
						{
							minX = point.X;
						}
						if (point.Y > maxY)
						{
							maxY = point.Y;
						}
						if (point.X > maxX)
						{
							maxX = point.X;
						}
					}

					// A horizontal or vertical line gives zero height or width here, and that box
					// is still passed to the queries below.
					RectangleF lineBounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
					bool lineCovered = false;
					// Coverage is queried only when ᣍ().ᜁ() is above zero, and a true answer skips
					// the line. Every query adds ᣏ() to Y but leaves X unchanged.
					if (this.renderContext.ᣍ().ᜁ() > 0)
					{
						lineCovered = this.renderContext.ᣍ().ᜁ((double)lineBounds.X, (double)(this.renderContext.ᣏ() + lineBounds.Y), (double)lineBounds.Width, (double)lineBounds.Height);
					}
					if (!lineCovered)
					{
						if (this.clipEnabled)
						{
							// Clip segments are requested for a vertical band only: from the
							// higher endpoint, across the endpoints' height, together with ᣃ().ᜅ.
							float top = Math.Min(lineStart.Y, lineEnd.Y);
							float height = Math.Abs(lineStart.Y - lineEnd.Y);
							BorderSegment[] segments = this.renderContext.ᣇ().ᜁ((double)(this.renderContext.ᣏ() + top), this.renderContext.ᣃ().ᜅ, (double)height);
							this.ᜃ(segments);
						}
						if (this.renderContext.ᣉ().ᜃ() > 0)
						{
							BackgroundLayer[] layers = this.renderContext.ᣉ().ᜂ(this.renderContext.ᣃ().ᜅ, (double)lineBounds.X, (double)(this.renderContext.ᣏ() + lineBounds.Y), (double)lineBounds.Width, (double)lineBounds.Height);
							this.ᜃ(layers);
						}
						if (this.renderContext.ᣋ().ᜃ() > 0)
						{
							Cell[] cells = this.renderContext.ᣋ().ᜂ(this.renderContext.ᣃ().ᜅ, (double)lineBounds.X, (double)(this.renderContext.ᣏ() + lineBounds.Y), (double)lineBounds.Width, (double)lineBounds.Height);
							this.ᜃ(cells);
						}
						// Each array set before the draw is matched by a null call after it. Clip
						// segments are reset only when clipEnabled, while layers and cells are
						// always reset, even if none were set.
						this.ᜉ().ឃ(this.ᜇ().agl(), linePoints);
						if (this.clipEnabled)
						{
							this.ᜃ((BorderSegment[])null);
						}
						this.ᜃ((BackgroundLayer[])null);
						this.ᜃ((Cell[])null);
					}
				}

				bool arcCovered = false;
				if (this.renderContext.ᣍ().ᜁ() > 0)
				{
					// The arc is tested and clipped against its whole bounding rectangle, not only
					// the swept part.
					arcCovered = this.renderContext.ᣍ().ᜁ((double)bounds.X, (double)(this.renderContext.ᣏ() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				}
				if (!arcCovered)
				{
					if (this.clipEnabled)
					{
						RectangleF arcBounds = bounds;
						BorderSegment[] segments = this.renderContext.ᣇ().ᜁ((double)(this.renderContext.ᣏ() + arcBounds.Y), this.renderContext.ᣃ().ᜅ, (double)arcBounds.Height);
						this.ᜃ(segments);
					}
					if (this.renderContext.ᣉ().ᜃ() > 0)
					{
						BackgroundLayer[] layers = this.renderContext.ᣉ().ᜂ(this.renderContext.ᣃ().ᜅ, (double)bounds.X, (double)(this.renderContext.ᣏ() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
						this.ᜃ(layers);
					}
					if (this.renderContext.ᣋ().ᜃ() > 0)
					{
						Cell[] cells = this.renderContext.ᣋ().ᜂ(this.renderContext.ᣃ().ᜅ, (double)bounds.X, (double)(this.renderContext.ᣏ() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
						this.ᜃ(cells);
					}
					this.ᜉ().aek(this.ᜇ().agl(), bounds, startAngle, sweepAngle);
					if (this.clipEnabled)
					{
						this.ᜃ((BorderSegment[])null);
					}
					this.ᜃ((BackgroundLayer[])null);
					this.ᜃ((Cell[])null);
				}
			}

			// The native arc is issued whichever branch ran above. It uses the record's raw
			// rectangle and points rather than the transformed ones, and the return keeps ArcTo
			// and Arc from both running.
			Point deviceStart = PathPoint.ᜃ(arc.ᜁ);
			Point deviceEnd = PathPoint.ᜃ(arc.ᜂ);
			if (connectToCurrent)
			{
				GdiNative.ArcTo(this.ᜇ().agf(), arc.ᜀ.ᜀ, arc.ᜀ.ᜁ, arc.ᜀ.ᜂ, arc.ᜀ.ᜃ, deviceStart.X, deviceStart.Y, deviceEnd.X, deviceEnd.Y);
				return;
			}
			GdiNative.Arc(this.ᜇ().agf(), arc.ᜀ.ᜀ, arc.ᜀ.ᜁ, arc.ᜀ.ᜂ, arc.ᜀ.ᜃ, deviceStart.X, deviceStart.Y, deviceEnd.X, deviceEnd.Y);
		}

		private void ClosePathFigures(IntPtr record)
		{
			// Figures are closed in the managed path and on the native handle together, and only
			// while ᜇ().ᜠ() holds.
			if (this.ᜇ().ᜠ())
			{
				this.ᜇ().agm().CloseFigure();
				GdiNative.CloseFigure(this.ᜇ().agf());
			}
		}

		private void DrawPath(IntPtr record)
		{
			PathItem pathItem = (PathItem)this.ᜃ(record, typeof(PathItem));

			// Filling through ᜉ() requires a path and a false ᜇ().ᜠ(). Open figures are closed
			// first so the fill covers them.
			if (this.ᜇ().agm() != null && !this.ᜇ().ᜠ())
			{
				this.ᜇ().agm().CloseAllFigures();
				if (this.ᜇ().agk() != null)
				{
					this.ᜇ().agm().FillMode = this.ᜇ().ᜤ();
					RectangleF bounds = this.ᜇ().agm().GetBounds(this.ᜄ().Transform);
					// The negated comparisons also treat NaN sizes as empty. A path of two points
					// or fewer cannot enclose an area and is treated the same way.
					bool isEmpty = !(bounds.Height > 0f) || !(bounds.Width > 0f);
					if (this.ᜇ().agm().PointCount <= 2)
					{
						isEmpty = true;
					}

					bool covered = false;
					if (this.renderContext.ᣍ().ᜁ() > 0)
					{
						covered = this.renderContext.ᣍ().ᜁ((double)bounds.X, (double)(this.renderContext.ᣏ() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
					}

					if (!covered && !isEmpty)
					{
						if (this.clipEnabled)
						{
							RectangleF pathBounds = this.ᜇ().agm().GetBounds(this.ᜄ().Transform);
							BorderSegment[] segments = this.renderContext.ᣇ().ᜁ((double)(this.renderContext.ᣏ() + pathBounds.Y), this.renderContext.ᣃ().ᜅ, (double)pathBounds.Height);
							this.ᜃ(segments);
						}
						if (this.renderContext.ᣉ().ᜃ() > 0)
						{
							BackgroundLayer[] layers = this.renderContext.ᣉ().ᜂ(this.renderContext.ᣃ().ᜅ, (double)bounds.X, (double)(this.renderContext.ᣏ() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
							this.ᜃ(layers);
						}
						if (this.renderContext.ᣋ().ᜃ() > 0)
						{
							Cell[] cells = this.renderContext.ᣋ().ᜂ(this.renderContext.ᣃ().ᜅ, (double)bounds.X, (double)(this.renderContext.ᣏ() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
							this.ᜃ(cells);
						}
						// Even after every check passes, the fill happens only when
						// renderContext.ᣧ() is true; the setup before it and the reset after it
						// run either way.
						if (this.renderContext.ᣧ())
						{
							this.ᜉ().ឍ(this.ᜇ().agk(), this.ᜇ().agm());
						}
						if (this.clipEnabled)
						{
							this.ᜃ((BorderSegment[])null);
						}
						this.ᜃ((BackgroundLayer[])null);
						this.ᜃ((Cell[])null);
					}
				}
			}

			// The native fill runs for every record, and the managed path is then cleared through
			// agh(null), so a later DrawPath sees no path until a new one is set.
			GdiNative.FillPath(this.ᜇ().agf());
			this.ᜇ().agh((GraphicsPath)null);
		}
	}
}
