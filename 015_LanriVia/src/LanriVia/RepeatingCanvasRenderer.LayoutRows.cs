/*
 * Lays out a list of boxes scaled to a target width across one or more pages, cutting their
 * combined height into slices that fit the space left on each page and stop at recorded break
 * positions. Every box is scaled by width divided by the first box's width. Repeating boxes may
 * first be rendered and have their cells distributed. A nested loop then, for each slice, measures
 * the header and footer, builds clip and source/target geometry, lays the slice out one of three
 * ways, runs the shape, block, item and row passes, and moves to a new page through
 * ResolveCurrentPage. Pages left unused are then trimmed, and the per-row-group heights come back
 * through pageBounds.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{

	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{
		public FrameSequence LayoutRows(PointF position, FrameSequence[] boxes, Size[] sizes, float width, float maxHeight, float areaWidth,
			RenderContext renderContext, RectangleF clipBounds, out int pageIndex, out RectangleF lastBounds, out RectangleF[] pageBounds)
		{
			// The out values are set before the null and empty checks, so an early return leaves
			// pageIndex at -1, lastBounds empty and pageBounds null; every path returns null.
			pageIndex = -1;
			lastBounds = RectangleF.Empty;
			pageBounds = null;

			int previousPageIndex = -1;

			if (boxes == null)
				return null;

			if (boxes.Length == 0)
				return null;

			BezierDrawer renderer = this;
			ElementContent content = this.context;

			double[] breaks = new double[0];

			ArrayList splitRows = new ArrayList();

			// Only the first box decides whether the whole list is treated as repeating; the
			// per-box check inside the layout loop still uses each box's own tc().
			bool repeating = boxes[0].tc();

			bool useCanvas = repeating && renderContext.ᣃ().ᜂ;

			bool rowFlag = renderContext.ᣃ().ᜊ;

			float headerSpacing = renderContext.ᣱ();

			float footerSpacing = renderContext.ᣳ();

			double scale;
			double scaleX;

			// One factor serves both axes and all boxes: width 300 over a first-box width of 600
			// gives scale 0.5, applied even to boxes of other widths.
			scale = scaleX = width / sizes[0].Width;

			double totalHeight = 0;

			for (int i = 0; i < boxes.Length; i++)
			{
				// With heights 400 and 200 at scale 0.5, totalHeight is 300.
				totalHeight = totalHeight + sizes[i].Height * scale;
			}

			if (useCanvas)
			{
				// The value set through ᣐ starts at zero and grows by each box's unscaled height,
				// so each box is rendered with the summed height of the boxes before it.
				renderContext.ᣐ(0);
				for (int i = 0; i < boxes.Length; i++)
				{
					FrameSequence box = boxes[i];
					this.RenderNested(box, renderContext, clipBounds);
					renderContext.ᣐ(renderContext.ᣏ() + sizes[i].Height);
				}
			}

			Hashtable rowMap = new Hashtable();
			Hashtable cellMap = new Hashtable();

			// DistributeCells fills rowMap and cellMap, which LayoutRowGroup reads for every row
			// group below.
			if (repeating)
				this.DistributeCells(renderContext, boxes, sizes, useCanvas, rowMap, cellMap);

			if (repeating && renderContext.ᣁ() != null)
			{
				foreach (BoundsHolder item in renderContext.ᣁ().bgg())
				{
					ClipRect clip = new ClipRect(item.Bounds());
					renderContext.ᣍ().ᜁ(clip);
				}
			}

			// Without the canvas path, repeating boxes are rendered through RenderRepeatingCanvas
			// with the same running offset.
			if (!useCanvas && boxes[0].tc())
			{
				renderContext.ᣐ(0);
				for (int i = 0; i < boxes.Length; i++)
				{
					FrameSequence box = boxes[i];
					(renderer as RepeatingCanvasRenderer).RenderRepeatingCanvas(box, sizes[i], renderContext, clipBounds);
					renderContext.ᣐ(renderContext.ᣏ() + sizes[i].Height);
				}
			}

			int startPageIndex = -1;

			if (content is AnnotationParent)
				startPageIndex = layoutContext.mm().tv(content as AnnotationParent);

			bool drawShapes = layoutContext.mw() == BoxMode.None2 || layoutContext.mw() == BoxMode.ᜂ || layoutContext.mw() == BoxMode.ᜃ;

			// arrangeRows is true for two of the three modes that enable drawShapes.
			bool arrangeRows = layoutContext.mw() == BoxMode.ᜂ || layoutContext.mw() == BoxMode.ᜃ;

			// Recorded so the final trim never removes pages that existed before this call.
			int initialPageCount = layoutContext.mm().Count;

			LayoutRow[] rows = null;

			int rowCount = -1;

			// Breaks are computed in unscaled units (position and total height divided by scale);
			// when this is skipped, breaks stays empty and slices are bounded only by page space.
			if (renderContext.ᣝ() && !rowFlag && content is AnnotationParent)
			{
				breaks = this.LayoutRows(renderContext, scale, position.Y / scale, content as AnnotationParent, startPageIndex, renderContext.ᣃ(), splitRows, totalHeight / scale, repeating, repeating, out rows, out rowCount);
			}

			// Breaks are brought back to scaled units: a break at 800 with scale 0.5 becomes 400.
			if (scale != 1.0)
			{
				for (int i = 0; i < breaks.Length; i++)
				{
					double value = breaks[i];
					breaks[i] = value * scale;
				}
			}

			double availableHeight;

			// A negative maxHeight means no limit; totalHeight 300 with maxHeight 250 gives 250.
			if (maxHeight < 0f)
				availableHeight = totalHeight;
			else
				availableHeight = Math.Min(totalHeight, (double)maxHeight);

			double consumed = 0;
			int breakIndex = 0;
			double offset = 0;
			bool rowsExhausted = false;
			bool stopped = false;
			int rowGroupIndex = 0;
			// Starts at 1 because the current page already counts as used.
			int pagesAdded = 1;

			bool repeatHeader = true;
			bool repeatFooter = true;

			if (renderContext != null)
			{
				repeatHeader = renderContext.ᣵ();
				repeatFooter = renderContext.qx();
			}

			ArrayList pageRects = new ArrayList();

			Stack blockStack = new Stack();

			// Whole passes over the boxes repeat until the scaled height is used up or a flag ends
			// the layout.
			while (consumed < availableHeight)
			{
				int canvasIndex = -1;

				for (int index = 0; index < boxes.Length; index++)
				{
					FrameSequence box = boxes[index];
					canvasIndex++;

					double remaining = renderer.ComputeVerticalOffset(position.Y, renderContext);
					bool firstPage = true;
					PointF origin = position;
					double done = 0;
					double boxHeight = sizes[index].Height * scale;
					// Clamps the box to what is still available, so the last box may be cut short.
					double boxLimit = Math.Min(boxHeight, availableHeight - consumed);
					SizeF boxSize = new SizeF(width, (float)boxHeight);

					while (done < boxLimit)
					{
						// rowCount stays -1 when no rows were computed, and rowGroupIndex starts
						// at 0 and only grows, so this only triggers when rows exist.
						if (rowGroupIndex == rowCount)
						{
							rowsExhausted = true;
							break;
						}

						// Skips breaks at or behind the consumed height; a break at zero is kept
						// while nothing has been consumed yet.
						while (breakIndex < breaks.Length && !(consumed < breaks[breakIndex]) && (consumed != 0 || breaks[breakIndex] != 0))
							breakIndex++;

						double pageOffset = content.og().ComputeVerticalOffset(0f, renderContext);

						double headerHeight = 0;
						double footerHeight = 0;
						ArrayList headerItems = new ArrayList();
						ArrayList footerItems = new ArrayList();
						this.LayoutRowGroup(rowFlag, repeating, rows, rowGroupIndex, rowMap, cellMap,
							repeatHeader, repeatFooter, scale, pageOffset, headerSpacing, footerSpacing, position, renderContext,
							headerItems, footerItems, ref headerHeight, ref footerHeight);

						// Continuation pages lose header height plus spacing and shift the
						// position down; footer space is reserved on every page.
						if (!firstPage)
						{
							remaining -= headerHeight + headerSpacing;
							position.Y += (float)headerHeight + headerSpacing;
						}

						remaining -= footerHeight + footerSpacing;

						double chunk = Math.Min(remaining, boxLimit - done);

						// Throws when no positive space is left, rather than looping without
						// progress.
						if (!(chunk > 0))
							throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

						double sourceTop;
						double sourceOffset;
						double sourceHeight;
						double targetX;
						double targetY;
						double targetWidth;
						double targetHeight;

						ElementContent sourceContent = content;

						// A pending break inside this slice shortens it: consumed 100, chunk 150,
						// break 180 gives a slice of 80, consumed becomes 180 and breakIndex
						// advances.
						if (breakIndex < breaks.Length
							&& (consumed < breaks[breakIndex] || (consumed == 0 && breaks[breakIndex] == 0))
							&& consumed + chunk > breaks[breakIndex])
						{
							clipBounds = new RectangleF(firstPage ? position : new PointF(position.X, headerSpacing + (float)headerHeight),
								new SizeF(areaWidth, (float)(breaks[breakIndex] - consumed)));
							lastBounds = clipBounds;

							// splitRows holds break indexes; at those breaks the clip loses one
							// scale unit if it is taller than that.
							if (splitRows.Contains(breakIndex) && clipBounds.Height > (float)scale)
								clipBounds.Height -= (float)scale;

							if (content is AnnotationParent)
								pageIndex = layoutContext.mm().tv(content as AnnotationParent);

							// The clip is emptied only after lastBounds has taken the real slice
							// rectangle.
							if (renderContext.ᣗ())
								clipBounds = RectangleF.Empty;

							// Source values are in unscaled units, target values in scaled units.
							sourceTop = consumed / scale;
							sourceOffset = done / scale;
							sourceHeight = (breaks[breakIndex] - consumed) / scale;
							targetX = position.X;
							targetY = firstPage ? position.Y : headerSpacing + headerHeight;
							targetWidth = boxSize.Width;
							targetHeight = breaks[breakIndex] - consumed;

							done += breaks[breakIndex] - consumed;
							consumed = breaks[breakIndex];
							breakIndex++;
							// The negated progress through the box becomes the start position on
							// the next page.
							origin.Y = (float)(-done);
						}
						else
						{
							clipBounds = new RectangleF(firstPage ? position : new PointF(position.X, headerSpacing + (float)headerHeight),
								new SizeF(areaWidth, (float)chunk));
							lastBounds = clipBounds;

							if (content is AnnotationParent)
								pageIndex = layoutContext.mm().tv(content as AnnotationParent);

							if (renderContext.ᣗ())
								clipBounds = RectangleF.Empty;

							sourceTop = consumed / scale;
							sourceOffset = done / scale;
							sourceHeight = chunk / scale;
							targetX = position.X;
							targetY = firstPage ? position.Y : headerSpacing + headerHeight;
							targetWidth = boxSize.Width;
							targetHeight = chunk;

							done += chunk;
							consumed += chunk;
							origin.Y = (float)(-done);
						}

						// A LayoutBox is posted only when the page index differs from the previous
						// slice's.
						if (pageIndex != previousPageIndex)
						{
							LayoutBox layoutBox = new LayoutBox(pageIndex, lastBounds, rows != null ? rows.Length : -1, layoutContext);

							if (renderContext != null && renderContext.ᣅ() != null)
								renderContext.ᣅ().ᜄ(layoutBox);
						}

						previousPageIndex = pageIndex;

						this.RenderElements(renderer, renderContext, headerItems, footerItems);

						// pageRects is indexed by row group: an existing entry grows by this
						// clip's height, and missing entries before the current group are filled
						// with empty rectangles.
						if (rowGroupIndex < pageRects.Count)
						{
							RectangleF rect = (RectangleF)pageRects[rowGroupIndex];
							pageRects[rowGroupIndex] = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height + clipBounds.Height);
						}
						else
						{
							for (int i = pageRects.Count; i <= rowGroupIndex; i++)
							{
								if (i != rowGroupIndex)
									pageRects.Add(RectangleF.Empty);
								else
									pageRects.Add(clipBounds);
							}
						}

						if (useCanvas)
						{
							PageCanvasElement canvasElement = (PageCanvasElement)layoutContext.mg(new SizeF(sizes[index].Width, sizes[index].Height));
							canvasElement.Renderer().Visible(true);
							canvasElement.Renderer().Suspended(renderContext.ᣛ());

							ClipRegion region = new ClipRegion(canvasElement, sourceContent, sourceTop, sourceOffset, sourceHeight,
								sizes[index].Width, targetX, targetY, targetWidth, targetHeight, clipBounds, canvasIndex);
							renderContext.ᣇ().ᜁ(region);

							// Layout runs only when both region measures are positive.
							if (region.ᜅ() > 0d && region.ᜆ() > 0d)
								(renderer as RepeatingCanvasRenderer).LayoutElementAt(position, boxSize, (ElementCloneResult)canvasElement, renderContext, clipBounds);
						}
						else if (box.tc())
						{
							(renderer as RepeatingCanvasRenderer).LayoutRepeatingCanvas(position, box, sizes[index], boxSize, renderContext, clipBounds);
						}
						else
						{
							if (renderContext != null && renderContext.ᣛ())
								box.ᥘ(layoutContext);

							(renderer as RepeatingCanvasRenderer).LayoutElement(position, box, boxSize, renderContext, clipBounds);
						}

						bool continues = false;

						// A finished box whose slice is shorter than the remaining space and is
						// followed by a non-empty box flows on without an ImageRegion.
						if (done >= boxLimit && index < boxes.Length - 1 && sizes[index + 1].Height > 0 && lastBounds.Height < remaining)
							continues = true;

						if (!continues)
						{
							ImageRegion imageRegion = new ImageRegion(pageIndex, lastBounds, rows != null ? rows.Length : -1, layoutContext);

							if (renderContext != null && renderContext.ᣅ() != null)
								renderContext.ᣅ().ᜄ(imageRegion);
						}

						this.RenderShape(drawShapes, content, renderContext, position, scaleX, scale, offset, clipBounds);
						this.RenderBlock(content, renderContext, position, scaleX, scale, offset, blockStack, clipBounds);
						this.ArrangeItems(content, renderContext, position, scaleX, scale, offset, clipBounds);
						this.ArrangeRows(arrangeRows, content, renderContext, position, scaleX, scale, offset, clipBounds);
						this.PlaceItems(content, renderContext, position, scaleX, scale, offset, clipBounds);
						this.CollectItems(content, renderContext, position, scaleX, scale, offset, clipBounds);

						// Either condition ends the whole layout after this single slice.
						if (!renderContext.ᣕ())
						{
							stopped = true;
							break;
						}

						if (!(content is AnnotationParent))
						{
							stopped = true;
							break;
						}

						// When the box is done, the next non-empty box goes to a fresh page at top
						// if this slice filled the space, otherwise directly below the slice.
						if (done >= boxLimit)
						{
							if (index < boxes.Length - 1 && sizes[index + 1].Height > 0 && !(lastBounds.Height < remaining))
							{
								rowGroupIndex++;

								if (rowGroupIndex == rowCount)
								{
									rowsExhausted = true;
									break;
								}

								content = this.ResolveCurrentPage(content);
								renderer = content.og();
								pagesAdded++;
								position = new PointF(lastBounds.X, 0f);
								break;
							}

							position = new PointF(lastBounds.X, lastBounds.Y + lastBounds.Height);
							break;
						}

						// An unfinished box continues on a new page, with remaining space measured
						// again from that page.
						rowGroupIndex++;

						if (rowGroupIndex == rowCount)
						{
							rowsExhausted = true;
							break;
						}

						content = this.ResolveCurrentPage(content);
						pagesAdded++;
						position.Y = origin.Y;
						remaining = content.og().ComputeVerticalOffset(0f, renderContext);
						renderer = content.og();
						firstPage = false;
					}

					if (rowsExhausted || stopped)
						break;

					// offset sums the scaled heights of finished boxes and is passed to every
					// pass.
					offset += boxLimit;

					if (!useCanvas)
					{
						ValueHolder holder = new ValueHolder(index);

						if (renderContext != null && renderContext.ᣅ() != null)
							renderContext.ᣅ().ᜄ(holder);
					}
				}

				if (rowsExhausted || stopped)
					break;
			}

			if (rows != null && pagesAdded < rows.Length)
			{
				// Example: startPageIndex 3, pagesAdded 2, initial count 4 gives removeIndex 5;
				// the entry at that index is removed while the count exceeds it.
				int removeIndex = Math.Max(startPageIndex + pagesAdded, initialPageCount);

				while (removeIndex < layoutContext.mm().Count)
					layoutContext.mm().tw(layoutContext.mm().tk(removeIndex));
			}

			this.ProcessNodes(renderContext);

			// Canvas boxes are rendered once more with their size and slot set, each followed by a
			// ValueHolder.
			if (useCanvas)
			{
				renderContext.ᣐ(0);

				int slot = -1;

				for (int i = 0; i < boxes.Length; i++)
				{
					FrameSequence box = boxes[i];
					slot++;

					if (renderContext.ᣃ() != null)
					{
						renderContext.ᣃ().ᜄ = new Size(sizes[i].Width, sizes[i].Height);
						renderContext.ᣃ().ᜅ = slot;
					}

					this.RenderElement(box, renderContext, clipBounds);
					renderContext.ᣐ(renderContext.ᣏ() + sizes[i].Height);

					ValueHolder holder = new ValueHolder(i);

					if (renderContext != null && renderContext.ᣅ() != null)
						renderContext.ᣅ().ᜄ(holder);
				}
			}

			// pageRects is copied out even when empty, so a call that gets this far never leaves
			// pageBounds null.
			pageBounds = new RectangleF[pageRects.Count];
			pageRects.CopyTo(pageBounds);
			return null;
		}
	}

}
