/*
 * Lays a vertical stack of elements out across one or more pages. Every element is scaled by the
 * ratio of the target width to the first element's width and cut into page-sized segments. For
 * vector input, PlaceImagesOnPage first maps frame and node images. Each segment then gets its
 * page's header and footer heights from ArrangeImageRows, draws the queued images through
 * ReplayLayouts, renders its own slice and runs the block, line, fragment, row and cell passes.
 * Breaks come from LayoutLines, pages advance through NextPageSettings, and per-page column
 * rectangles, page index and page bounds leave through the out parameters.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
	partial class TextLayoutEngine : LayoutBase, IImageLayout
	{
		public ElementBox LayoutElements(PointF origin, ElementBox[] elements, Size[] sizes, float targetWidth, float maxHeight, float frameWidth, DrawContext context, RectangleF bounds, out int pageIndex, out RectangleF pageBounds, out RectangleF[] columnBounds)
		{
			// The out values start as "no page" markers. previousPageIndex at -1 makes the first
			// segment record an ElementLayout whenever a page index is found for it.
			pageIndex = -1;
			pageBounds = RectangleF.Empty;
			columnBounds = null;
			int previousPageIndex = -1;

			// A null or empty element array returns before the context is touched, leaving the out
			// values at their markers.
			if (elements == null || elements.Length == 0)
			{
				return null;
			}

			LayoutBase layout = this;

			DocumentSettings settings = contentSource;

			double[] breaks = new double[0];
			ArrayList reducedBreaks = new ArrayList();

			double verticalScale;
			double horizontalScale = verticalScale = 1.0;

			bool isVector = elements[0].IsVector();
			bool deferRendering = isVector && (context.GetImageOptions().DeferRendering == true);
			bool keepTogether = context.GetImageOptions().KeepTogether;
			float topSpacing = context.GetTopSpacing();
			float bottomSpacing = context.GetBottomSpacing();

			// Horizontal and vertical scale are one factor taken from the first element only; e.g.
			// targetWidth 300 over a first width of 600 gives 0.5, so heights of 800 and 400 sum
			// to a totalHeight of 600.
			verticalScale = horizontalScale = targetWidth / (float)sizes[0].Width;

			double totalHeight = 0.0;

			for (int i = 0; i < elements.Length; i++)
			{
				totalHeight += sizes[i].Height * verticalScale;
			}

			// Deferred vector output runs a first flagged pass over every element, advancing the
			// context's Y offset by each unscaled height so the elements stack one below another.
			if (deferRendering == true)
			{
				context.SetOffsetY(0.0f);

				for (int i = 0; i < elements.Length; i++)
				{
					ElementBox element = elements[i];

					this.RenderWithinFlaggedScope(element, context, bounds);
					context.SetOffsetY(context.GetOffsetY() + sizes[i].Height);
				}
			}

			Hashtable imageTable = new Hashtable();
			Hashtable slotTable = new Hashtable();

			// Frame and node images are mapped against the stacked elements before pagination; the
			// two tables are read back per page by ArrangeImageRows, and in deferred mode no image
			// owners are created yet.
			if (isVector == true)
			{
				this.PlaceImagesOnPage(context, elements, sizes, deferRendering, imageTable, slotTable);
			}

			if (isVector == true)
			{
				// Each placed item's bounds becomes a region on the context.
				if (context.GetPlacement() != null)
				{
					ArrayList placedItems = context.GetPlacement().GetItems();
					foreach (PlacedItem item in placedItems)
					{
						Region2 region = new Region2(item.GetBounds());

						context.GetRegions().Add(region);
					}
				}
			}

			// Non-deferred vector elements are drawn as metafiles up front, again stacked by
			// unscaled height.
			if (deferRendering != true)
			{
				if ((elements[0].IsVector() == true))
				{
					context.SetOffsetY(0.0f);

					for (int i = 0; i < elements.Length; i++)
					{
						ElementBox element = elements[i];

						(layout as TextLayoutEngine).DrawMetafile(element, sizes[i], context, bounds);
						context.SetOffsetY(context.GetOffsetY() + sizes[i].Height);
					}
				}
			}

			// startPage is the starting page's position in the document's page list, or -1 for
			// non-page targets; it anchors the page trimming after the loop.
			int startPage = -1;
			if (settings is PageGraphics)
			{
				startPage = resources.GetPages().IndexOf(settings as PageGraphics);
			}

			// Blocks are laid out once the render state is Ready, Partial or Complete, rows only
			// at Partial or Complete.
			bool renderBlocks = resources.GetRenderState() == FlagResult.Ready
				|| resources.GetRenderState() == FlagResult.Partial
				|| resources.GetRenderState() == FlagResult.Complete;
			bool renderRows = resources.GetRenderState() == FlagResult.Partial
				|| resources.GetRenderState() == FlagResult.Complete;

			int initialPageCount = resources.GetPages().Count;
			FlowState[] flowStates = null;
			int lastPage = -1;

			// Breaks are computed only when the context can paginate, content may split and the
			// target is a page. LayoutLines works in unscaled units, so origin and total height
			// are divided by the scale here and the breaks multiplied back below; otherwise breaks
			// stays empty and only page height splits segments.
			if (context.CanPaginate() && !keepTogether && settings is PageGraphics)
			{
				breaks = this.LayoutLines(context, verticalScale, origin.Y / verticalScale, settings as PageGraphics, startPage, context.GetImageOptions(), reducedBreaks, totalHeight / verticalScale, isVector, isVector, out flowStates, out lastPage);
			}

			if (verticalScale != 1.0)
			{
				for (int i = 0; i < breaks.Length; i++)
				{
					breaks[i] = breaks[i] * verticalScale;
				}
			}

			// A negative maxHeight means no limit; otherwise output stops at maxHeight, e.g. a
			// totalHeight of 600 with maxHeight 450 lays out only 450.
			double heightLimit = maxHeight < 0f ? totalHeight : Math.Min(totalHeight, (double)maxHeight);

			double consumed = 0.0;
			int breakIndex = 0;
			double laidOutHeight = 0.0;
			bool pagesExhausted = false;
			bool stopped = false;
			int pageNumber = 0;
			int pagesUsed = 1;
			bool splitRows = true;
			bool splitColumns = true;

			if (context != null)
			{
				splitRows = context.AllowRowSplit();
				splitColumns = context.AllowColumnSplit();
			}

			ArrayList columnRects = new ArrayList();
			Stack lineStack = new Stack();

			while (consumed < heightLimit)
			{
				// elementOrder counts elements in this pass and is stored in each deferred
				// LayoutSegment.
				int elementOrder = -1;

				for (int i = 0; i < elements.Length; i++)
				{
					ElementBox element = elements[i];
					elementOrder++;

					// available begins as the height left below origin.Y and shrinks by header and
					// footer space on each segment.
					double available = layout.GetAvailableHeight(origin.Y, context);
					bool firstPage = true;
					PointF offset = origin;
					double elementConsumed = 0.0;
					double elementHeight = sizes[i].Height * verticalScale;
					// elementLimit trims the last element so consumed never passes heightLimit.
					double elementLimit = Math.Min(elementHeight, heightLimit - consumed);
					SizeF elementSize = new SizeF(targetWidth, (float)elementHeight);

					while (elementConsumed < elementLimit)
					{
						// Reaching the lastPage reported by LayoutLines ends the whole layout
						// before anything more is placed.
						if (pageNumber == lastPage)
						{
							pagesExhausted = true;
							break;
						}

						// Moves breakIndex past breaks at or before consumed, but keeps a break at
						// 0 while consumed is still 0; e.g. breaks {0, 500} with consumed 0 leave
						// breakIndex at 0.
						while (breakIndex < breaks.Length
							&& !(consumed < breaks[breakIndex])
							&& (consumed != 0.0 || breaks[breakIndex] != 0.0))
						{
							breakIndex++;
						}

						double pageHeight = settings.GetLayout().GetAvailableHeight(0f, context);
						double topOffset = 0.0;
						double bottomOffset = 0.0;
						ArrayList pendingLayouts = new ArrayList();
						ArrayList pendingPositions = new ArrayList();

						// Header and footer images for this page's flow state are queued into
						// pendingLayouts and pendingPositions, and their scaled heights come back
						// in topOffset and bottomOffset.
						this.ArrangeImageRows(keepTogether, isVector, flowStates, pageNumber, imageTable, slotTable, splitRows, splitColumns, verticalScale, pageHeight, topSpacing, bottomSpacing, origin, context, pendingLayouts, pendingPositions, ref topOffset, ref bottomOffset);

						// Only continuation pages reserve header space here; the first segment
						// starts at the caller's origin.
						if (!firstPage)
						{
							available -= topOffset + topSpacing;
							origin.Y += (float)topOffset + topSpacing;
						}

						available -= bottomOffset + bottomSpacing;
						// chunk is the smaller of the page's free height and the rest of the
						// element.
						double chunk = Math.Min(available, elementLimit - elementConsumed);

						// A non-positive chunk throws, since the inner loop could otherwise never
						// advance elementConsumed.
						if (!(chunk > 0.0))
						{
							throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 0));
						}

						double sourceTop;
						double sourceOffset;
						double sourceHeight;
						double targetX;
						double targetY;
						double segmentWidth;
						double segmentHeight;
						DocumentSettings segmentSettings = settings;

						// A break inside this chunk ends the segment at the break; e.g. consumed
						// 400, chunk 300 and a break at 500 give a 100-high segment and consumed
						// 500. A break at 0 at the start gives a zero-height segment.
						if (breakIndex < breaks.Length
							&& (consumed < breaks[breakIndex] || (consumed == 0.0 && breaks[breakIndex] == 0.0))
							&& consumed + chunk > breaks[breakIndex])
						{
							bounds = new RectangleF(firstPage ? origin : new PointF(origin.X, topSpacing + (float)topOffset), new SizeF(frameWidth, (float)(breaks[breakIndex] - consumed)));
							pageBounds = bounds;

							// Breaks listed in reducedBreaks lose one scale unit of height when
							// the segment is taller than that.
							if (reducedBreaks.Contains(breakIndex) && bounds.Height > (float)verticalScale)
							{
								bounds.Height -= (float)verticalScale;
							}

							if (settings is PageGraphics)
							{
								pageIndex = resources.GetPages().IndexOf(settings as PageGraphics);
							}

							// Hidden bounds are cleared only for drawing; pageBounds keeps the
							// real rectangle for the records and the page-advance tests.
							if (context.IsBoundsHidden())
							{
								bounds = RectangleF.Empty;
							}

							// Source values are in unscaled element units; target position and
							// segment size are in scaled page units.
							sourceTop = consumed / verticalScale;
							sourceOffset = elementConsumed / verticalScale;
							sourceHeight = (breaks[breakIndex] - consumed) / verticalScale;
							targetX = origin.X;
							targetY = firstPage ? origin.Y : topSpacing + topOffset;
							segmentWidth = elementSize.Width;
							segmentHeight = breaks[breakIndex] - consumed;
							elementConsumed += breaks[breakIndex] - consumed;
							consumed = breaks[breakIndex];
							breakIndex++;
							// offset.Y is minus the height of this element already shown; it
							// becomes origin.Y on the next page, so the element is drawn shifted
							// up by that part.
							offset.Y = (float)(-elementConsumed);
						}
						else
						{
							bounds = new RectangleF(firstPage ? origin : new PointF(origin.X, topSpacing + (float)topOffset), new SizeF(frameWidth, (float)chunk));
							pageBounds = bounds;

							if (settings is PageGraphics)
							{
								pageIndex = resources.GetPages().IndexOf(settings as PageGraphics);
							}

							if (context.IsBoundsHidden())
							{
								bounds = RectangleF.Empty;
							}

							sourceTop = consumed / verticalScale;
							sourceOffset = elementConsumed / verticalScale;
							sourceHeight = chunk / verticalScale;
							targetX = origin.X;
							targetY = firstPage ? origin.Y : topSpacing + topOffset;
							segmentWidth = elementSize.Width;
							segmentHeight = chunk;
							elementConsumed += chunk;
							consumed += chunk;
							offset.Y = (float)(-elementConsumed);
						}

						// An ElementLayout is recorded only for the first segment on each new page
						// index.
						if (pageIndex != previousPageIndex)
						{
							ElementLayout elementLayout = new ElementLayout(pageIndex, pageBounds, flowStates != null ? flowStates.Length : -1, resources);
							if (context != null && context.GetLayoutRecorder() != null)
							{
								context.GetLayoutRecorder().Record(elementLayout);
							}
						}

						previousPageIndex = pageIndex;
						// Queued header and footer images are drawn, and the queues cleared,
						// before the element's own slice.
						this.ReplayLayouts(layout, context, pendingLayouts, pendingPositions);

						// columnRects holds one rectangle per page number. A later segment on the
						// same page adds its height, and skipped numbers get Empty padding; e.g.
						// pageNumber 2 on an empty list adds Empty, Empty, then bounds.
						if (pageNumber < columnRects.Count)
						{
							RectangleF column = (RectangleF)columnRects[pageNumber];
							columnRects[pageNumber] = new RectangleF(column.X, column.Y, column.Width, column.Height + bounds.Height);
						}
						else
						{
							for (int column = columnRects.Count; column <= pageNumber; column++)
							{
								if (column != pageNumber)
								{
									columnRects.Add(RectangleF.Empty);
								}
								else
								{
									columnRects.Add(bounds);
								}
							}
						}

						// Deferred mode creates an embedded image of the element's unscaled size
						// and stores a LayoutSegment describing the slice. Only a segment with
						// positive width and height is drawn now; the final pass below renders the
						// content.
						if (deferRendering)
						{
							ImageSize image = (ImageSize)resources.CreateImage(new SizeF(sizes[i].Width, sizes[i].Height));
							image.GetLayout().SetEmbedded(true);
							image.GetLayout().SetLoadOnDemand(context.LoadOnDemand());

							LayoutSegment segment = new LayoutSegment(image, segmentSettings, sourceTop, sourceOffset, sourceHeight, sizes[i].Width, targetX, targetY, segmentWidth, segmentHeight, bounds, elementOrder);
							context.GetSegments().Add(segment);

							if (segment.Width() > 0.0 && segment.Height() > 0.0)
							{
								(layout as TextLayoutEngine).RenderImage(origin, elementSize, image, context, bounds);
							}
						}
						else if (element.IsVector())
						{
							(layout as TextLayoutEngine).FitImageToBounds(origin, element, sizes[i], elementSize, context, bounds);
						}
						else
						{
							if (context != null && context.LoadOnDemand())
							{
								element.Load(resources);
							}

							(layout as TextLayoutEngine).RenderElement(origin, element, elementSize, context, bounds);
						}

						// The next element continues on this page when this one is finished, a
						// non-empty element follows and the segment left room; otherwise a
						// BreakRecord marks the page end.
						bool continuesOnPage = false;
						if (elementConsumed >= elementLimit
							&& i < elements.Length - 1
							&& sizes[i + 1].Height > 0
							&& pageBounds.Height < available)
						{
							continuesOnPage = true;
						}

						if (!continuesOnPage)
						{
							BreakRecord breakRecord = new BreakRecord(pageIndex, pageBounds, flowStates != null ? flowStates.Length : -1, resources);
							if (context != null && context.GetLayoutRecorder() != null)
							{
								context.GetLayoutRecorder().Record(breakRecord);
							}
						}

						this.LayoutBlock(renderBlocks, settings, context, origin, horizontalScale, verticalScale, laidOutHeight, bounds);
						this.LayoutLines(settings, context, origin, horizontalScale, verticalScale, laidOutHeight, lineStack, bounds);
						this.LayoutFragment(settings, context, origin, horizontalScale, verticalScale, laidOutHeight, bounds);
						this.LayoutRow(renderRows, settings, context, origin, horizontalScale, verticalScale, laidOutHeight, bounds);
						this.LayoutCells(settings, context, origin, horizontalScale, verticalScale, laidOutHeight, bounds);
						this.PlaceElement(settings, context, origin, horizontalScale, verticalScale, laidOutHeight, bounds);

						// Non-page targets, or contexts that refuse to continue, stop after the
						// first segment that does not continue on the same page.
						if ((!context.CanContinue() || !(settings is PageGraphics)) && !continuesOnPage)
						{
							stopped = true;
							break;
						}

						// Three ways to advance. An unfinished element moves to the next page at
						// the negative offset. A finished element on a full page sends the next
						// element to the top of a new page. Otherwise the next element starts
						// right under this segment.
						if (elementConsumed < elementLimit)
						{
							pageNumber++;
							if (pageNumber == lastPage)
							{
								pagesExhausted = true;
								break;
							}

							settings = this.NextPageSettings(settings);
							pagesUsed++;
							origin.Y = offset.Y;
							available = settings.GetLayout().GetAvailableHeight(0f, context);
							layout = settings.GetLayout();
							firstPage = false;
						}
						else if (i < elements.Length - 1 && sizes[i + 1].Height > 0 && !(pageBounds.Height < available))
						{
							pageNumber++;
							if (pageNumber == lastPage)
							{
								pagesExhausted = true;
								break;
							}

							settings = this.NextPageSettings(settings);
							layout = settings.GetLayout();
							pagesUsed++;
							origin = new PointF(pageBounds.X, 0f);
						}
						else
						{
							origin = new PointF(pageBounds.X, pageBounds.Y + pageBounds.Height);
						}
					}

					if (pagesExhausted || stopped)
					{
						break;
					}

					// laidOutHeight sums the scaled heights of finished elements and is handed to
					// the block, line, fragment, row and cell passes.
					laidOutHeight += elementLimit;

					if (!deferRendering)
					{
						ValueHolder holder = new ValueHolder(i);
						if (context != null && context.GetLayoutRecorder() != null)
						{
							context.GetLayoutRecorder().Record(holder);
						}
					}
				}

				if (pagesExhausted || stopped)
				{
					break;
				}
			}

			// Unused pages created ahead are removed, but never pages that existed before the
			// call; e.g. startPage 0, pagesUsed 2, initialPageCount 1 and four pages remove pages
			// 2 and 3.
			if (flowStates != null && pagesUsed < flowStates.Length)
			{
				int removeIndex = Math.Max(startPage + pagesUsed, initialPageCount);
				while (removeIndex < resources.GetPages().Count)
				{
					resources.GetPages().Remove(resources.GetPages().GetPage(removeIndex));
				}
			}

			FillRows(context);

			// The deferred second pass renders each element with its unscaled size and order set
			// in the image options, then records its index as the non-deferred path does.
			if (deferRendering)
			{
				context.SetOffsetY(0.0f);
				int renderIndex = -1;

				for (int i = 0; i < elements.Length; i++)
				{
					ElementBox element = elements[i];
					renderIndex++;

					if (context.GetImageOptions() != null)
					{
						context.GetImageOptions().ElementSize = new Size(sizes[i].Width, sizes[i].Height);
						context.GetImageOptions().ElementIndex = renderIndex;
					}

					this.RenderMetafile(element, context, bounds);
					context.SetOffsetY(context.GetOffsetY() + sizes[i].Height);

					ValueHolder holder = new ValueHolder(i);
					if (context != null && context.GetLayoutRecorder() != null)
					{
						context.GetLayoutRecorder().Record(holder);
					}
				}
			}

			// Column rectangles leave through columnBounds; the return value is always null.
			columnBounds = new RectangleF[columnRects.Count];
			columnRects.CopyTo(columnBounds);
			return null;
		}
	}
}
