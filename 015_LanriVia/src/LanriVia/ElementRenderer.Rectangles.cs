/*
 * Reads a rectangle or rounded-rectangle record from unmanaged memory, converts its bounds from
 * logical to device coordinates, and then either adds the shape to the clip path being built in
 * the cache or paints it. Painting first tests the shape's bounds, shifted down by the context's
 * vertical offset, against the exclusion list, and skips the shape on any overlap. Before the fill
 * or outline is drawn, the matching clip regions, bands and decorations for that area are
 * rendered. Afterwards each kind is closed by passing a null array of its type. Brush and pen come
 * from the shared cache, and a null brush or pen skips that part.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class ElementRenderer : CanvasBase
	{
		/// <summary>
		/// Fills and then outlines a plain rectangle. The fill and the outline each run their own
		/// exclusion test and their own open/close sequence of clip regions, bands and decorations.
		/// </summary>
		private void PaintElement2(IntPtr A_0)
		{
			ElementInfo x = (ElementInfo)ReadStructure(A_0, typeof(ElementInfo));
			RectangleF y = LogicalToDeviceRectangle(GeometryHelper.ToRectangleF(x.Bounds));
			RectangleF bounds = y;
			// While a clip path is being collected, the rectangle only joins that path and nothing
			// is drawn.
			if (GetCache().HasPath()) {
				GetCache().ClipPath().AddRectangle(y);
				return;
			}
			if (GetCache().FillBrush() != null) {
				if (renderContext != null) {
					// One logical unit, converted to device units and multiplied by the context
					// scale, gives the inset applied to each side of the fill.
					float dx = ConvertWidth(1f) * renderContext.GetScale();
					float dy = ConvertHeight(1f) * renderContext.GetScale();
					// The inset is applied only when the rectangle is wider and taller than twice
					// the inset. With dx = dy = 1.5, a 10 by 10 rectangle becomes 7 by 7 at offset
					// 1.5, while a 3 by 3 rectangle stays unchanged.
					if (y.Width > 2f * dx && y.Height > 2f * dy) {
						y = new RectangleF(y.Left + dx, y.Top + dy, y.Width - 2f * dx, y.Height - 2f * dy);
					}
				}
				RectangleF[] fillRects = new RectangleF[] { y };
				bool checkExclusions = renderContext != null ? renderContext.AlwaysCheckExclusions() : true;
				// A fill counts as covering the page when its logical bounds equal the page size.
				// Without clipping, the test instead uses the integer-truncated size of the
				// repeating canvas's page content.
				bool coversPage = false;
				if (clipEnabled) {
					if (renderContext.GetPageInfo() != null
						&& x.Bounds.GetWidth() == renderContext.GetPageInfo().PageSize.Width
						&& x.Bounds.GetHeight() == renderContext.GetPageInfo().PageSize.Height) {
						coversPage = true;
					}
				}else{
					RepeatingCanvasRenderer2 repeating = (object)GetCanvas() as RepeatingCanvasRenderer2;
					ElementContent content = null;
					if (repeating != null) {
						content = repeating.Page().GetContent();
					}
					if (content != null) {
						SizeF size = content.GetSize();
						if (x.Bounds.GetWidth() == (int)size.Width && x.Bounds.GetHeight() == (int)size.Height) {
							coversPage = true;
						}
					}
				}
				// A page-covering fill is skipped unless the context asks to always check
				// exclusions; any other fill goes on to the exclusion test.
				if (checkExclusions || !coversPage) {
					RectangleF fillBounds = y;
					bool excluded = false;
					if (renderContext != null && renderContext.GetExclusions().Count() > 0) {
						excluded = renderContext.GetExclusions().Intersects((double)fillBounds.X, (double)(renderContext.GetOffsetY() + fillBounds.Y), (double)fillBounds.Width, (double)fillBounds.Height);
					}
					if (!excluded) {
						if (clipEnabled) {
							// Clip regions are looked up by vertical span and page index only, not
							// by horizontal position.
							ClipRegion[] regions = renderContext.GetClipRegions().GetRegions((double)(renderContext.GetOffsetY() + y.Y), renderContext.GetPageInfo().PageIndex, (double)y.Height);
							RenderElements(regions);
						}
						if (renderContext != null && renderContext.GetBands().Count() > 0) {
							BandRun[] bands = renderContext.GetBands().GetRuns(renderContext.GetPageInfo().PageIndex, (double)y.X, (double)(renderContext.GetOffsetY() + y.Y), (double)y.Width, (double)y.Height);
							RenderElements(bands);
						}
						if (renderContext != null && renderContext.GetDecorations().Count() > 0) {
							DecorationRun[] decorations = renderContext.GetDecorations().GetRuns(renderContext.GetPageInfo().PageIndex, (double)y.X, (double)(renderContext.GetOffsetY() + y.Y), (double)y.Width, (double)y.Height);
							RenderElements(decorations);
						}
						// The surrounding elements are opened even when fill is disabled, so the
						// open/close sequence runs either way.
						if (renderContext == null || renderContext.IsFillEnabled()) {
							GetCanvas().FillRectangles(GetCache().FillBrush(), fillRects);
						}
						// Passing null arrays closes what was opened above. Clip regions are
						// closed only when clipping is on, which matches how they were opened.
						if (clipEnabled) {
							RenderElements((ClipRegion[])null);
						}
						RenderElements((BandRun[])null);
						RenderElements((DecorationRun[])null);
					}
				}
			}
			if (GetCache().StrokePen() == null) {
				return;
			}
			// The outline uses the record's bounds, without the inset applied to the fill.
			y = bounds;
			RectangleF[] strokeRects = new RectangleF[] { y };
			RectangleF strokeBounds = y;
			bool strokeExcluded = false;
			if (renderContext != null && renderContext.GetExclusions().Count() > 0) {
				strokeExcluded = renderContext.GetExclusions().Intersects((double)strokeBounds.X, (double)(renderContext.GetOffsetY() + strokeBounds.Y), (double)strokeBounds.Width, (double)strokeBounds.Height);
			}
			if (strokeExcluded) {
				return;
			}
			if (clipEnabled) {
				ClipRegion[] regions = renderContext.GetClipRegions().GetRegions((double)(renderContext.GetOffsetY() + y.Y), renderContext.GetPageInfo().PageIndex, (double)y.Height);
				RenderElements(regions);
			}
			if (renderContext != null && renderContext.GetBands().Count() > 0) {
				BandRun[] bands = renderContext.GetBands().GetRuns(renderContext.GetPageInfo().PageIndex, (double)strokeBounds.X, (double)(renderContext.GetOffsetY() + strokeBounds.Y), (double)strokeBounds.Width, (double)strokeBounds.Height);
				RenderElements(bands);
			}
			if (renderContext != null && renderContext.GetDecorations().Count() > 0) {
				DecorationRun[] decorations = renderContext.GetDecorations().GetRuns(renderContext.GetPageInfo().PageIndex, (double)strokeBounds.X, (double)(renderContext.GetOffsetY() + strokeBounds.Y), (double)strokeBounds.Width, (double)strokeBounds.Height);
				RenderElements(decorations);
			}
			// The outline is drawn through the canvas's repeating-element routine with the cached
			// pen.
			GetCanvas().DrawRepeatingElements(GetCache().StrokePen(), strokeRects);
			if (clipEnabled) {
				RenderElements((ClipRegion[])null);
			}
			RenderElements((BandRun[])null);
			RenderElements((DecorationRun[])null);
		}

		/// <summary>
		/// Builds a closed rounded-rectangle path from four straight edges and four quarter arcs,
		/// then clips or paints it.
		/// </summary>
		private void PaintRoundedBorder(IntPtr A_0)
		{
			PathInfo x = (PathInfo)ReadStructure(A_0, typeof(PathInfo));
			// Half the corner size marks where each straight edge stops and its arc begins. A
			// corner of 20 by 10 logical units stops edges 10 and 5 logical units from each corner
			// before conversion.
			float halfWidth = ConvertWidth(x.Corner.Width / 2f);
			float halfHeight = ConvertHeight(x.Corner.Height / 2f);
			RectangleF bounds = LogicalToDeviceRectangle(GeometryHelper.ToRectangleF(x.Bounds));
			using (GraphicsPath path = new GraphicsPath()) {
				// The path starts on the left edge going upward and proceeds clockwise: top-left
				// arc from 180 degrees, top edge, top-right arc from -90, right edge, bottom-right
				// arc from 0, bottom edge, then bottom-left arc from 90.
				path.AddLine(bounds.X, bounds.Bottom - halfHeight, bounds.X, bounds.Y + halfHeight);
				RectangleF arc = RectangleF.Empty;
				// Each arc box is the full corner size placed in the matching corner of the
				// bounds, so its quarter sweep ends where the adjacent edges start.
				arc.Location = bounds.Location;
				arc.Width = ConvertWidth((float)x.Corner.Width);
				arc.Height = ConvertHeight((float)x.Corner.Height);
				path.AddArc(arc, 180f, 90f);
				path.AddLine(bounds.X + halfWidth, bounds.Y, bounds.Right - halfWidth, bounds.Y);
				arc.X = bounds.Right - arc.Width;
				arc.Y = bounds.Y;
				path.AddArc(arc, -90f, 90f);
				path.AddLine(bounds.Right, bounds.Y + halfHeight, bounds.Right, bounds.Bottom - halfHeight);
				arc.X = bounds.Right - arc.Width;
				arc.Y = bounds.Bottom - arc.Height;
				path.AddArc(arc, 0f, 90f);
				path.AddLine(bounds.Right - halfWidth, bounds.Bottom, bounds.X + halfWidth, bounds.Bottom);
				arc.X = bounds.X;
				arc.Y = bounds.Bottom - arc.Height;
				path.AddArc(arc, 90f, 90f);

				if (GetCache().HasPath()) {
					// The path is added unconnected, so this shape does not join the previous
					// figure in the clip path.
					GetCache().ClipPath().AddPath(path, false);
					return;
				}
				// Bounds are measured through the graphics transform, so the exclusion test and
				// the lookups use transformed coordinates.
				RectangleF pathBounds = path.GetBounds(GetGraphics().Transform);
				bool excluded = false;
				if (renderContext.GetExclusions().Count() > 0) {
					excluded = renderContext.GetExclusions().Intersects((double)pathBounds.X, (double)(renderContext.GetOffsetY() + pathBounds.Y), (double)pathBounds.Width, (double)pathBounds.Height);
				}
				if (excluded) {
					return;
				}
				if (clipEnabled) {
					RectangleF clipBounds = path.GetBounds(GetGraphics().Transform);
					ClipRegion[] regions = renderContext.GetClipRegions().GetRegions((double)(renderContext.GetOffsetY() + clipBounds.Y), renderContext.GetPageInfo().PageIndex, (double)clipBounds.Height);
					RenderElements(regions);
				}
				if (renderContext.GetBands().Count() > 0) {
					BandRun[] bands = renderContext.GetBands().GetRuns(renderContext.GetPageInfo().PageIndex, (double)pathBounds.X, (double)(renderContext.GetOffsetY() + pathBounds.Y), (double)pathBounds.Width, (double)pathBounds.Height);
					RenderElements(bands);
				}
				if (renderContext.GetDecorations().Count() > 0) {
					DecorationRun[] decorations = renderContext.GetDecorations().GetRuns(renderContext.GetPageInfo().PageIndex, (double)pathBounds.X, (double)(renderContext.GetOffsetY() + pathBounds.Y), (double)pathBounds.Width, (double)pathBounds.Height);
					RenderElements(decorations);
				}
				// Unlike the rectangle case, the fill and outline share one exclusion test and one
				// open/close sequence, and no inset is applied.
				if (GetCache().FillBrush() != null && renderContext.IsFillEnabled()) {
					GetCanvas().FillPath(GetCache().FillBrush(), path);
				}
				if (GetCache().StrokePen() != null) {
					GetCanvas().StrokeGraphicsPath(GetCache().StrokePen(), path);
				}
				if (clipEnabled) {
					RenderElements((ClipRegion[])null);
				}
				RenderElements((BandRun[])null);
				RenderElements((DecorationRun[])null);
			}
		}
	}
}
