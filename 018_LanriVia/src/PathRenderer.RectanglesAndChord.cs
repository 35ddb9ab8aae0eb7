/*
 * Draws three kinds of record: plain boxes, rounded boxes and shapes bounded by an arc. Each
 * method reads a typed element from the record pointer, maps its bounds through this class's ᜃ
 * helpers, and then takes one of two paths. If ᜇ().ᜠ() is true it only adds the geometry to the
 * path from ᜇ().yb(). Otherwise it tests the rectangle, with Y shifted by renderContext.asv(),
 * against renderContext.asp(), passes the matching layout segments, page boxes and page frames to
 * the ᜃ overloads, fills and strokes, and then resets those three to null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class PathRenderer : IPathRenderer
	{
		/// <summary>
		/// The fill uses bounds shrunk by a small inset, while the outline uses the unshrunk record
		/// bounds; each part runs its own exclusion test and its own set-and-reset of segments,
		/// boxes and frames.
		/// </summary>
		private void RenderRectangles(IntPtr record)
		{
			BoxElement element = (BoxElement)(object)this.ᜃ(record, typeof(BoxElement));
			RectangleF bounds = this.ᜃ(BoundsCalculator.ᜉ(element.ᜀ));
			// RectangleF is a struct, so this keeps the mapped bounds unchanged while bounds is
			// inset for the fill below.
			RectangleF recordBounds = bounds;
			// In path mode the rectangle is only appended to the path and the method returns, so
			// neither fill nor outline is drawn.
			if (this.ᜇ().ᜠ())
			{
				this.ᜇ().yb().AddRectangle(bounds);
				return;
			}

			if (this.ᜇ().xz() != null)
			{
				if (renderContext != null)
				{
					// The inset is ᜅ(1f) or ᜄ(1f) times renderContext.atl(); without a context no
					// inset is applied.
					float insetX = this.ᜅ(1f) * renderContext.atl();
					float insetY = this.ᜄ(1f) * renderContext.atl();
					// The inset is applied only if the box is wider and taller than twice the
					// inset, e.g. inset 1 turns (0,0,10,6) into (1,1,8,4), while a width of 2
					// keeps the box as it is.
					if (bounds.Width > 2f * insetX && bounds.Height > 2f * insetY)
					{
						bounds = new RectangleF(bounds.Left + insetX, bounds.Top + insetY, bounds.Width - 2f * insetX, bounds.Height - 2f * insetY);
					}
				}

				RectangleF[] fillRectangles = new RectangleF[1];
				fillRectangles[0] = bounds;
				// Without a render context fillFullPage is true, so the full-page check below can
				// never suppress the fill.
				bool fillFullPage = renderContext != null ? renderContext.atp() : true;
				bool isFullPage = false;
				// A record counts as full-page when its element size exactly matches the page size
				// taken from renderContext.asf() when active, or otherwise from the painter's
				// settings.
				if (isActive)
				{
					if (renderContext.asf() != null
						&& element.ᜀ.ᜈ() == renderContext.asf().ᜄ.Width
						&& element.ᜀ.ᜉ() == renderContext.asf().ᜄ.Height)
					{
						isFullPage = true;
					}
				}
				else
				{
					ElementPainter painter = (object)this.ᜉ() as ElementPainter;
					DocumentSettings settings = null;
					if (painter != null)
					{
						settings = painter.ᜑ().anm();
					}
					// The settings size is cast to int, so fractional parts are truncated before
					// the equality test.
					if (settings != null
						&& element.ᜀ.ᜈ() == (int)settings.abt().Width
						&& element.ᜀ.ᜉ() == (int)settings.abt().Height)
					{
						isFullPage = true;
					}
				}

				// The fill is skipped only when fillFullPage is false and the record covers the
				// whole page.
				if (fillFullPage || !isFullPage)
				{
					bool isExcluded = false;
					// The exclusion query runs only when asp().ᜁ() reports a positive count;
					// otherwise the box is never excluded.
					if (renderContext != null && renderContext.asp().ᜁ() > 0)
					{
						isExcluded = renderContext.asp().ᜁ((double)bounds.X, (double)(renderContext.asv() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
					}
					if (!isExcluded)
					{
						if (isActive)
						{
							// Segments are looked up by the vertical span alone: asv() plus the
							// box's top, and its height.
							LayoutSegment[] segments = renderContext.asj().ᜁ((double)(renderContext.asv() + bounds.Y), renderContext.asf().ᜅ, (double)bounds.Height);
							this.ᜃ(segments);
						}
						if (renderContext != null && renderContext.asl().ᜃ() > 0)
						{
							PageBox[] boxes = renderContext.asl().ᜂ(renderContext.asf().ᜅ, (double)bounds.X, (double)(renderContext.asv() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
							this.ᜃ(boxes);
						}
						if (renderContext != null && renderContext.asn().ᜃ() > 0)
						{
							PageFrame[] frames = renderContext.asn().ᜂ(renderContext.asf().ᜅ, (double)bounds.X, (double)(renderContext.asv() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
							this.ᜃ(frames);
						}
						// The fill call needs both a brush from ᜇ().xz() and, when a context
						// exists, ᥑ() returning true.
						if (renderContext == null || renderContext.ᥑ())
						{
							this.ᜉ().vs(this.ᜇ().xz(), fillRectangles);
						}
						// Each value set before the draw call is reset to null afterwards, keeping
						// the set and reset paired around the fill.
						if (isActive)
						{
							this.ᜃ((LayoutSegment[])null);
						}
						this.ᜃ((PageBox[])null);
						this.ᜃ((PageFrame[])null);
					}
				}
			}

			// Without an outline value from ya() the method ends after the fill step.
			if (this.ᜇ().ya() == null)
			{
				return;
			}

			// The outline uses the record's bounds, without the inset applied to the fill.
			bounds = recordBounds;
			RectangleF[] outlineRectangles = new RectangleF[1];
			outlineRectangles[0] = bounds;
			RectangleF outlineBounds = bounds;
			// The outline runs its own exclusion test on the unshrunk bounds, so it can be drawn
			// even when the fill was skipped or excluded.
			bool isOutlineExcluded = false;
			if (renderContext != null && renderContext.asp().ᜁ() > 0)
			{
				isOutlineExcluded = renderContext.asp().ᜁ((double)outlineBounds.X, (double)(renderContext.asv() + outlineBounds.Y), (double)outlineBounds.Width, (double)outlineBounds.Height);
			}
			if (isOutlineExcluded)
			{
				return;
			}
			if (isActive)
			{
				LayoutSegment[] outlineSegments = renderContext.asj().ᜁ((double)(renderContext.asv() + bounds.Y), renderContext.asf().ᜅ, (double)bounds.Height);
				this.ᜃ(outlineSegments);
			}
			if (renderContext != null && renderContext.asl().ᜃ() > 0)
			{
				PageBox[] outlineBoxes = renderContext.asl().ᜂ(renderContext.asf().ᜅ, (double)outlineBounds.X, (double)(renderContext.asv() + outlineBounds.Y), (double)outlineBounds.Width, (double)outlineBounds.Height);
				this.ᜃ(outlineBoxes);
			}
			if (renderContext != null && renderContext.asn().ᜃ() > 0)
			{
				PageFrame[] outlineFrames = renderContext.asn().ᜂ(renderContext.asf().ᜅ, (double)outlineBounds.X, (double)(renderContext.asv() + outlineBounds.Y), (double)outlineBounds.Width, (double)outlineBounds.Height);
				this.ᜃ(outlineFrames);
			}
			// The outline is passed the original record rectangle, not the inset one.
			this.ᜉ().DrawOutline(this.ᜇ().ya(), outlineRectangles);
			if (isActive)
			{
				this.ᜃ((LayoutSegment[])null);
			}
			this.ᜃ((PageBox[])null);
			this.ᜃ((PageFrame[])null);
		}

		/// <summary>
		/// Builds a closed rounded-box path clockwise from the left edge, adding a line and a
		/// quarter arc for each side, and then fills, strokes or collects it.
		/// </summary>
		private void RenderRoundedRectangle(IntPtr record)
		{
			RoundedBoxElement element = (RoundedBoxElement)(object)this.ᜃ(record, typeof(RoundedBoxElement));
			// The element stores full corner sizes; halving them gives the radii used to place the
			// straight edges.
			float radiusX = element.ᜁ.ᜀ / 2f;
			float radiusY = element.ᜁ.ᜁ / 2f;
			RectangleF bounds = BoundsCalculator.ᜉ(element.ᜀ);
			GraphicsPath graphicsPath = new GraphicsPath();
			radiusX = this.ᜅ(radiusX);
			radiusY = this.ᜄ(radiusY);
			bounds = this.ᜃ(bounds);
			// The first line runs up the left edge between the corners, e.g. bounds (0,0,100,50)
			// with radiusY 5 go from y=45 to y=5.
			float lineStartX = bounds.X;
			float lineStartY = bounds.Bottom - radiusY;
			float lineEndX = lineStartX;
			float lineEndY = bounds.Y + radiusY;
			graphicsPath.AddLine(lineStartX, lineStartY, lineEndX, lineEndY);
			float startAngle = 180f;
			float sweepAngle = 90f;
			RectangleF cornerRect = RectangleF.Empty;
			cornerRect.Location = bounds.Location;
			// The corner rectangle takes the full corner size, so each 90-degree arc spans one
			// radius along each side.
			cornerRect.Width = this.ᜅ((float)element.ᜁ.ᜀ);
			cornerRect.Height = this.ᜄ((float)element.ᜁ.ᜁ);
			graphicsPath.AddArc(cornerRect, startAngle, sweepAngle);
			lineStartX = bounds.X + radiusX;
			lineStartY = bounds.Y;
			lineEndX = bounds.Right - radiusX;
			lineEndY = lineStartY;
			graphicsPath.AddLine(lineStartX, lineStartY, lineEndX, lineEndY);
			startAngle = -90f;
			sweepAngle = 90f;
			// The same corner rectangle is moved to each corner in turn; only its position
			// changes.
			cornerRect.X = bounds.Right - cornerRect.Width;
			cornerRect.Y = bounds.Y;
			graphicsPath.AddArc(cornerRect, startAngle, sweepAngle);
			lineStartX = bounds.Right;
			lineStartY = bounds.Y + radiusY;
			lineEndX = lineStartX;
			lineEndY = bounds.Bottom - radiusY;
			graphicsPath.AddLine(lineStartX, lineStartY, lineEndX, lineEndY);
			startAngle = 0f;
			sweepAngle = 90f;
			cornerRect.X = bounds.Right - cornerRect.Width;
			cornerRect.Y = bounds.Bottom - cornerRect.Height;
			graphicsPath.AddArc(cornerRect, startAngle, sweepAngle);
			lineStartX = bounds.Right - radiusX;
			lineStartY = bounds.Bottom;
			lineEndX = bounds.X + radiusX;
			lineEndY = lineStartY;
			graphicsPath.AddLine(lineStartX, lineStartY, lineEndX, lineEndY);
			startAngle = 90f;
			sweepAngle = 90f;
			cornerRect.X = bounds.X;
			cornerRect.Y = bounds.Bottom - cornerRect.Height;
			graphicsPath.AddArc(cornerRect, startAngle, sweepAngle);
			// Closing the figure joins the last arc back to the start of the left edge.
			graphicsPath.CloseFigure();

			if (this.ᜇ().ᜠ())
			{
				this.ᜇ().yb().AddPath(graphicsPath, false);
			}
			else
			{
				// Exclusion, box and frame queries use the path bounds after the transform from
				// ᜄ(), not the untransformed rectangle.
				RectangleF pathBounds = graphicsPath.GetBounds(this.ᜄ().Transform);
				bool isExcluded = false;
				if (renderContext.asp().ᜁ() > 0)
				{
					isExcluded = renderContext.asp().ᜁ((double)pathBounds.X, (double)(renderContext.asv() + pathBounds.Y), (double)pathBounds.Width, (double)pathBounds.Height);
				}
				if (!isExcluded)
				{
					if (isActive)
					{
						RectangleF segmentBounds = graphicsPath.GetBounds(this.ᜄ().Transform);
						LayoutSegment[] segments = renderContext.asj().ᜁ((double)(renderContext.asv() + segmentBounds.Y), renderContext.asf().ᜅ, (double)segmentBounds.Height);
						this.ᜃ(segments);
					}
					if (renderContext.asl().ᜃ() > 0)
					{
						PageBox[] boxes = renderContext.asl().ᜂ(renderContext.asf().ᜅ, (double)pathBounds.X, (double)(renderContext.asv() + pathBounds.Y), (double)pathBounds.Width, (double)pathBounds.Height);
						this.ᜃ(boxes);
					}
					if (renderContext.asn().ᜃ() > 0)
					{
						PageFrame[] frames = renderContext.asn().ᜂ(renderContext.asf().ᜅ, (double)pathBounds.X, (double)(renderContext.asv() + pathBounds.Y), (double)pathBounds.Width, (double)pathBounds.Height);
						this.ᜃ(frames);
					}
					// Fill needs both a brush and ᥑ() returning true; the stroke depends only on
					// ya() being non-null.
					if (this.ᜇ().xz() != null && renderContext.ᥑ())
					{
						this.ᜉ().vp(this.ᜇ().xz(), graphicsPath);
					}
					if (this.ᜇ().ya() != null)
					{
						this.ᜉ().StrokePath(this.ᜇ().ya(), graphicsPath);
					}
					if (isActive)
					{
						this.ᜃ((LayoutSegment[])null);
					}
					this.ᜃ((PageBox[])null);
					this.ᜃ((PageFrame[])null);
				}
			}
			// The path is disposed in both branches, including the path-mode branch that appended
			// it to another path.
			graphicsPath.Dispose();
		}

		/// <summary>
		/// Draws the arc of the bounding ellipse between the angles of two record points and closes
		/// it with a straight line from end to start.
		/// </summary>
		private void RenderArcShape(IntPtr record)
		{
			ArcElement element = (ArcElement)(object)this.ᜃ(record, typeof(ArcElement));
			RectangleF bounds = this.ᜃ(BoundsCalculator.ᜉ(element.ᜀ));
			// The centre is the middle of the mapped bounds, and both angles are measured from it.
			float centerX = (float)(bounds.Left + bounds.Right) / 2f;
			float centerY = (float)(bounds.Top + bounds.Bottom) / 2f;
			PointF startPoint = this.ᜃ(PointRecord.ᜂ(element.ᜁ));
			PointF endPoint = this.ᜃ(PointRecord.ᜂ(element.ᜂ));
			float startAngle = this.ComputeArcAngle(centerX, centerY, startPoint.X, startPoint.Y);
			float sweepAngle = this.ComputeArcAngle(centerX, centerY, endPoint.X, endPoint.Y);
			// Sweep is end minus start, made negative: start 30 and end 120 give 90, then -270;
			// start 120 and end 30 stay at -90; equal angles give -360, a full turn.
			sweepAngle -= startAngle;
			if (sweepAngle >= 0f)
			{
				sweepAngle -= 360f;
			}
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddArc(bounds, startAngle, sweepAngle);
			// CloseFigure adds the straight segment from the arc's end back to its start.
			graphicsPath.CloseFigure();

			if (this.ᜇ().ᜠ())
			{
				this.ᜇ().yb().AddPath(graphicsPath, false);
			}
			else
			{
				RectangleF pathBounds = graphicsPath.GetBounds(this.ᜄ().Transform);
				bool isExcluded = false;
				if (renderContext.asp().ᜁ() > 0)
				{
					isExcluded = renderContext.asp().ᜁ((double)pathBounds.X, (double)(renderContext.asv() + pathBounds.Y), (double)pathBounds.Width, (double)pathBounds.Height);
				}
				if (!isExcluded)
				{
					if (isActive)
					{
						RectangleF segmentBounds = graphicsPath.GetBounds(this.ᜄ().Transform);
						LayoutSegment[] segments = renderContext.asj().ᜁ((double)(renderContext.asv() + segmentBounds.Y), renderContext.asf().ᜅ, (double)segmentBounds.Height);
						this.ᜃ(segments);
					}
					if (renderContext.asl().ᜃ() > 0)
					{
						PageBox[] boxes = renderContext.asl().ᜂ(renderContext.asf().ᜅ, (double)pathBounds.X, (double)(renderContext.asv() + pathBounds.Y), (double)pathBounds.Width, (double)pathBounds.Height);
						this.ᜃ(boxes);
					}
					if (renderContext.asn().ᜃ() > 0)
					{
						PageFrame[] frames = renderContext.asn().ᜂ(renderContext.asf().ᜅ, (double)pathBounds.X, (double)(renderContext.asv() + pathBounds.Y), (double)pathBounds.Width, (double)pathBounds.Height);
						this.ᜃ(frames);
					}
					if (this.ᜇ().xz() != null && renderContext.ᥑ())
					{
						this.ᜉ().vp(this.ᜇ().xz(), graphicsPath);
					}
					if (this.ᜇ().ya() != null)
					{
						this.ᜉ().StrokePath(this.ᜇ().ya(), graphicsPath);
					}
					if (isActive)
					{
						this.ᜃ((LayoutSegment[])null);
					}
					this.ᜃ((PageBox[])null);
					this.ᜃ((PageFrame[])null);
				}
			}
			graphicsPath.Dispose();
		}
	}
}
