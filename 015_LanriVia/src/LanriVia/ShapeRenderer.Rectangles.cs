/*
 * Draws rectangle records and rounded rectangle records on the current canvas, or adds them to the
 * path being recorded in the current state. Both methods read the record from unmanaged memory and
 * map its bounds into drawing space. They skip drawing when a hidden area covers the shape.
 * Otherwise they narrow the active bezier paths, block regions and arc segments to those near the
 * shape, then fill and stroke. Afterwards they reset regions and arcs, and reset paths too when
 * clipEnabled is set, so the next record starts with no active sets.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class ShapeRenderer : RendererBase
	{
		/// <summary>
		/// Fills a possibly inset copy of the transformed bounds, then strokes the full bounds,
		/// each step with its own hidden-area check and its own lookup of active sets.
		/// </summary>
		private void RenderBox(IntPtr recordData)
		{
			BoxElement box = (BoxElement)ReadRecord(recordData, typeof(BoxElement));
			RectangleF rect = TransformRect(BoundsHelper.ToRectangle(box.Bounds));
			// Keeps the transformed rectangle before any inset so the stroke can use it later.
			RectangleF boxRect = rect;

			// while a path is being recorded the box only extends the current path
			if (CurrentState().IsRecordingPath())
			{
				CurrentState().GetPath().AddRectangle(rect);
				return;
			}

			if (CurrentState().GetBrush() != null)
			{
				if (renderContext != null)
				{
					// One logical unit scaled to the device and multiplied by BorderInset; for
					// example an inset of 2 shrinks a 10 by 10 fill to 6 by 6 at offset (2,2),
					// while a rectangle 4 or less wide keeps its full size.
					float insetX = ScaleWidth(1f) * renderContext.BorderInset();
					float insetY = ScaleHeight(1f) * renderContext.BorderInset();
					if (rect.Width > 2f * insetX && rect.Height > 2f * insetY)
					{
						rect = new RectangleF(rect.Left + insetX, rect.Top + insetY, rect.Width - 2f * insetX, rect.Height - 2f * insetY);
					}
				}

				RectangleF[] fillRects = new RectangleF[] { rect };
				// With no render context, page backgrounds are always drawn.
				bool drawPageBackground = renderContext != null ? renderContext.DrawPageBackground() : true;

				// a box as large as the page is a page background
				bool coversPage = false;
				// With clipping, the record's untransformed size is compared to the current page
				// size. Without clipping, it is compared to the canvas section's root node size
				// truncated to whole units.
				if (clipEnabled)
				{
					if (renderContext.CurrentPage() != null &&
						box.Bounds.GetWidth() == renderContext.CurrentPage().Size.Width &&
						box.Bounds.GetHeight() == renderContext.CurrentPage().Size.Height)
					{
						coversPage = true;
					}
				}
				else
				{
					PathRenderer pathRenderer = GetCanvas() as PathRenderer;
					ContainerNode container = null;
					if (pathRenderer != null)
						container = pathRenderer.CurrentSection().RootNode();

					if (container != null)
					{
						SizeF containerSize = container.GetSize();
						if (box.Bounds.GetWidth() == (int)containerSize.Width &&
							box.Bounds.GetHeight() == (int)containerSize.Height)
						{
							coversPage = true;
						}
					}
				}

				// A box is skipped only when it matches the page size and page backgrounds are
				// turned off.
				if (drawPageBackground || !coversPage)
				{
					bool hidden = false;
					if (renderContext != null && renderContext.HiddenAreas().Count() > 0)
					{
						// Y is shifted by PageOffsetY, so hidden areas are tested in coordinates
						// that span pages and not just the current page.
						hidden = renderContext.HiddenAreas().Covers((double)rect.X, (double)(renderContext.PageOffsetY() + rect.Y),
							(double)rect.Width, (double)rect.Height);
					}

					if (!hidden)
					{
						if (clipEnabled && renderContext.CurrentPage() != null)
						{
							// Selects the bezier paths in the vertical band from the box top down
							// through its height on the current page.
							SetActivePaths(renderContext.BezierPaths().FindInBand((double)(renderContext.PageOffsetY() + rect.Y),
								renderContext.CurrentPage().Index, (double)rect.Height));
						}

						if (renderContext != null && renderContext.BlockRegions().Count() > 0)
						{
							SetActiveRegions(renderContext.BlockRegions().FindIntersecting(renderContext.CurrentPage().Index,
								(double)rect.X, (double)(renderContext.PageOffsetY() + rect.Y), (double)rect.Width, (double)rect.Height));
						}

						if (renderContext != null && renderContext.ArcSegments().Count() > 0)
						{
							SetActiveArcs(renderContext.ArcSegments().FindIntersecting(renderContext.CurrentPage().Index,
								(double)rect.X, (double)(renderContext.PageOffsetY() + rect.Y), (double)rect.Width, (double)rect.Height));
						}

						// When RenderBackgrounds is false, the fill is suppressed, but the active
						// sets are still set and then reset below.
						if (renderContext == null || renderContext.RenderBackgrounds())
							GetCanvas().FillRectangles(CurrentState().GetBrush(), fillRects);

						if (clipEnabled)
							SetActivePaths(null);
						SetActiveRegions(null);
						SetActiveArcs(null);
					}
				}
			}

			// The stroke uses the record's bounds, without the inset applied to the fill.
			if (CurrentState().GetPen() != null)
			{
				// Restores the bounds from before the inset, so the outline sits on the record's
				// edges.
				rect = boxRect;
				RectangleF[] strokeRects = new RectangleF[] { rect };

				bool strokeHidden = false;
				if (renderContext != null && renderContext.HiddenAreas().Count() > 0)
				{
					strokeHidden = renderContext.HiddenAreas().Covers((double)rect.X, (double)(renderContext.PageOffsetY() + rect.Y),
						(double)rect.Width, (double)rect.Height);
				}

				// Returning here leaves the fill above already drawn.
				if (strokeHidden)
					return;

				if (clipEnabled && renderContext.CurrentPage() != null)
				{
					SetActivePaths(renderContext.BezierPaths().FindInBand((double)(renderContext.PageOffsetY() + rect.Y),
						renderContext.CurrentPage().Index, (double)rect.Height));
				}

				if (renderContext != null && renderContext.BlockRegions().Count() > 0)
				{
					SetActiveRegions(renderContext.BlockRegions().FindIntersecting(renderContext.CurrentPage().Index,
						(double)rect.X, (double)(renderContext.PageOffsetY() + rect.Y), (double)rect.Width, (double)rect.Height));
				}

				if (renderContext != null && renderContext.ArcSegments().Count() > 0)
				{
					SetActiveArcs(renderContext.ArcSegments().FindIntersecting(renderContext.CurrentPage().Index,
						(double)rect.X, (double)(renderContext.PageOffsetY() + rect.Y), (double)rect.Width, (double)rect.Height));
				}

				GetCanvas().DrawRectangles(CurrentState().GetPen(), strokeRects);

				if (clipEnabled)
					SetActivePaths(null);
				SetActiveRegions(null);
				SetActiveArcs(null);
			}
		}

		/// <summary>
		/// CornerSize is the full size of each corner ellipse, so CornerSize 20 by 10 gives radii
		/// 10 and 5 before scaling. The outline runs clockwise from the lower left side, with each
		/// corner arc sweeping 90 degrees.
		/// </summary>
		private void RenderRoundedBox(IntPtr recordData)
		{
			RoundedBoxElement box = (RoundedBoxElement)ReadRecord(recordData, typeof(RoundedBoxElement));
			float radiusX = box.CornerSize.Width / 2f;
			float radiusY = box.CornerSize.Height / 2f;
			RectangleF bounds = BoundsHelper.ToRectangle(box.Bounds);

			using (GraphicsPath path = new GraphicsPath())
			{
				radiusX = ScaleWidth(radiusX);
				radiusY = ScaleHeight(radiusY);
				bounds = TransformRect(bounds);

				// left side and top left corner
				path.AddLine(bounds.X, bounds.Bottom - radiusY, bounds.X, bounds.Y + radiusY);
				// One rectangle the size of a corner ellipse is moved to each corner in turn. It
				// starts at the top left with the arc going from 180 to 270 degrees.
				RectangleF arcRect = RectangleF.Empty;
				arcRect.Location = bounds.Location;
				arcRect.Width = ScaleWidth((float)box.CornerSize.Width);
				arcRect.Height = ScaleHeight((float)box.CornerSize.Height);
				path.AddArc(arcRect, 180f, 90f);

				// top side and top right corner
				path.AddLine(bounds.X + radiusX, bounds.Y, bounds.Right - radiusX, bounds.Y);
				// The top right arc starts at -90 degrees, straight up, and sweeps to 0 degrees.
				arcRect.X = bounds.Right - arcRect.Width;
				arcRect.Y = bounds.Y;
				path.AddArc(arcRect, -90f, 90f);

				// right side and bottom right corner
				path.AddLine(bounds.Right, bounds.Y + radiusY, bounds.Right, bounds.Bottom - radiusY);
				arcRect.X = bounds.Right - arcRect.Width;
				arcRect.Y = bounds.Bottom - arcRect.Height;
				path.AddArc(arcRect, 0f, 90f);

				// bottom side and bottom left corner
				path.AddLine(bounds.Right - radiusX, bounds.Bottom, bounds.X + radiusX, bounds.Bottom);
				arcRect.X = bounds.X;
				arcRect.Y = bounds.Bottom - arcRect.Height;
				path.AddArc(arcRect, 90f, 90f);

				// The shape is added with connect set to false, so it becomes its own figure and
				// does not join the last figure of the recorded path.
				if (CurrentState().IsRecordingPath())
				{
					CurrentState().GetPath().AddPath(path, false);
					return;
				}

				// The bounds are measured under the current graphics transform, so the hidden-area
				// and lookup queries use the extent the shape has once drawn.
				RectangleF pathBounds = path.GetBounds(CurrentGraphics().Transform);

				bool hidden = false;
				if (renderContext.HiddenAreas().Count() > 0)
				{
					hidden = renderContext.HiddenAreas().Covers((double)pathBounds.X, (double)(renderContext.PageOffsetY() + pathBounds.Y),
						(double)pathBounds.Width, (double)pathBounds.Height);
				}

				if (hidden)
					return;

				if (clipEnabled)
				{
					SetActivePaths(renderContext.BezierPaths().FindInBand((double)(renderContext.PageOffsetY() + pathBounds.Y),
						renderContext.CurrentPage().Index, (double)pathBounds.Height));
				}

				if (renderContext.BlockRegions().Count() > 0)
				{
					SetActiveRegions(renderContext.BlockRegions().FindIntersecting(renderContext.CurrentPage().Index,
						(double)pathBounds.X, (double)(renderContext.PageOffsetY() + pathBounds.Y), (double)pathBounds.Width, (double)pathBounds.Height));
				}

				if (renderContext.ArcSegments().Count() > 0)
				{
					SetActiveArcs(renderContext.ArcSegments().FindIntersecting(renderContext.CurrentPage().Index,
						(double)pathBounds.X, (double)(renderContext.PageOffsetY() + pathBounds.Y), (double)pathBounds.Width, (double)pathBounds.Height));
				}

				// The path is filled before it is stroked, so the pen outline is drawn over the
				// fill's edge.
				if (CurrentState().GetBrush() != null && renderContext.RenderBackgrounds())
					GetCanvas().FillPath(CurrentState().GetBrush(), path);

				if (CurrentState().GetPen() != null)
					GetCanvas().DrawPath(CurrentState().GetPen(), path);

				if (clipEnabled)
					SetActivePaths(null);
				SetActiveRegions(null);
				SetActiveArcs(null);
			}
		}
	}
}
