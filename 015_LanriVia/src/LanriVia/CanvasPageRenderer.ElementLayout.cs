/*
 * Lays a sequence of elements down the page and splits them across page nodes at computed break
 * positions and page height limits. It first scales every height by maxWidth over the first
 * element's width, renders canvas elements in an initial pass, and gets break positions from
 * ArrangeLines. The main loop places each element slice by slice, keeping track of consumed
 * height, the current node and layout, header and footer space, and per-page bounds, and it
 * notifies the context's layout listener as items and slices are placed. Afterwards it trims
 * surplus page elements, renders pages, runs a metafile pass in direct mode and reports page
 * bounds through the out parameters; it returns null on every path.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
	internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
	{
		public ICanvasElement LayoutElements(PointF location, ICanvasElement[] elements, Size[] sizes, float maxWidth, float maxHeight, float width,
			IRenderContext context, RectangleF bounds, out int lastIndex, out RectangleF lastBounds, out RectangleF[] pageBounds)
		{
			// The out values are set before any check, so the early returns leave lastIndex at -1,
			// lastBounds empty and pageBounds null.
			lastIndex = -1;
			lastBounds = RectangleF.Empty;
			pageBounds = null;
			int previousIndex = -1;

			if (elements == null)
			{
				return null;
			}
			if (elements.Length == 0)
			{
				return null;
			}

			ICanvasLayout layout = this;
			ElementNode node = this.Settings;
			double[] breaks = new double[0];
			ArrayList forcedBreaks = new ArrayList();
			double scale = 1;
			double horizontalScale = 1;
			// Canvas mode is decided by the first element alone; direct drawing also needs the
			// page state's DrawDirect flag.
			bool isCanvas = elements[0].IsCanvas();
			bool drawDirect = isCanvas && context.PageState().DrawDirect;
			bool keepTogether = context.PageState().KeepTogether;
			float topMargin = context.TopMargin();
			float bottomMargin = context.BottomMargin();

			// the elements are scaled to fit the available width
			scale = horizontalScale = maxWidth / sizes[0].Width;

			// Example: maxWidth 500 and a first width of 1000 give a scale of 0.5, so element
			// heights of 400 and 600 sum here to 500.
			double totalHeight = 0;
			for (int i = 0; i < elements.Length; i++)
			{
				totalHeight += sizes[i].Height * scale;
			}

			// The pre-pass steps the context's vertical offset by each element's unscaled height,
			// starting from 0.
			if (drawDirect)
			{
				context.SetVerticalOffset(0);
				for (int i = 0; i < elements.Length; i++)
				{
					this.RenderWithFlag(elements[i], context, bounds);
					context.SetVerticalOffset(context.GetVerticalOffset() + sizes[i].Height);
				}
			}

			Hashtable placedFragments = new Hashtable();
			Hashtable pendingFragments = new Hashtable();
			if (isCanvas)
			{
				// Both tables are passed to PlaceFragments here and later to LayoutLines on every
				// page.
				this.PlaceFragments(context, elements, sizes, drawDirect, placedFragments, pendingFragments);
			}
			if (isCanvas && context.SourceDocument() != null)
			{
				foreach (ChildItem item in context.SourceDocument().GetChildItems())
				{
					BoundingBox box = new BoundingBox(item.GetBounds());
					context.BoundingBoxes().Add(box);
				}
			}

			if (!drawDirect && elements[0].IsCanvas())
			{
				// Non-direct canvas elements are rendered page by page, with the same offset
				// stepping as the direct pre-pass.
				context.SetVerticalOffset(0);
				for (int i = 0; i < elements.Length; i++)
				{
					(layout as CanvasPageRenderer).RenderPage(elements[i], sizes[i], context, bounds);
					context.SetVerticalOffset(context.GetVerticalOffset() + sizes[i].Height);
				}
			}

			int firstIndex = -1;
			if (node is IElementKey)
			{
				// firstIndex is the settings node's position in the measurer's element list, or -1
				// when the node is not an IElementKey; the trim step at the end uses it.
				firstIndex = this.Measurer.Elements().IndexOf(node as IElementKey);
			}
			bool hasFloat = this.Measurer.GetFloatMode() == IPageBox.Left
				|| this.Measurer.GetFloatMode() == IPageBox.Right
				|| this.Measurer.GetFloatMode() == IPageBox.Both;
			bool floatsRight = this.Measurer.GetFloatMode() == IPageBox.Right
				|| this.Measurer.GetFloatMode() == IPageBox.Both;
			// Captured before layout adds pages, so the trim step never removes elements that were
			// already there.
			int initialCount = this.Measurer.Elements().Count;
			LayoutBlock[] blocks = null;
			int lastPage = -1;

			// find the page break positions
			if (context.IsPaginationEnabled() && !keepTogether && node is IElementKey)
			{
				// ArrangeLines works in unscaled units, so the start Y and the total height are
				// divided by scale, and the returned breaks are scaled back below; without this
				// call breaks stays empty and only page height splits elements.
				breaks = this.ArrangeLines(context, scale, location.Y / scale, node as IElementKey, firstIndex, context.PageState(),
					forcedBreaks, totalHeight / scale, isCanvas, isCanvas, out blocks, out lastPage);
			}

			if (scale != 1)
			{
				for (int i = 0; i < breaks.Length; i++)
				{
					breaks[i] = breaks[i] * scale;
				}
			}

			double availableHeight;
			// A negative maxHeight means no limit; otherwise layout stops after maxHeight of
			// scaled content.
			if (maxHeight < 0)
			{
				availableHeight = totalHeight;
			}
			else
			{
				availableHeight = Math.Min(totalHeight, (double)maxHeight);
			}

			double consumed = 0;
			int breakIndex = 0;
			double offset = 0;
			bool reachedLastPage = false;
			bool stopped = false;
			int pageIndex = 0;
			int pageCount = 1;
			bool repeatHeader = true;
			bool repeatFooter = true;
			if (context != null)
			{
				repeatHeader = context.RepeatHeader();
				repeatFooter = context.RepeatFooter();
			}
			ArrayList pages = new ArrayList();
			Stack stack = new Stack();

			// The element pass repeats while consumed is below availableHeight; reaching lastPage
			// or a stop condition ends both loops.
			while (consumed < availableHeight)
			{
				int itemNumber = -1;
				for (int i = 0; i < elements.Length; i++)
				{
					ICanvasElement element = elements[i];
					itemNumber++;
					// remaining is the room on the current page below the start Y; heightToPlace
					// is the element's scaled height cut to what is left of availableHeight.
					double remaining = layout.GetAlignedX(location.Y, context);
					bool firstPage = true;
					PointF origin = location;
					double placed = 0;
					double scaledHeight = sizes[i].Height * scale;
					double heightToPlace = Math.Min(scaledHeight, availableHeight - consumed);
					SizeF elementSize = new SizeF(maxWidth, (float)scaledHeight);

					while (placed < heightToPlace)
					{
						if (pageIndex == lastPage)
						{
							reachedLastPage = true;
							break;
						}

						// Skips breaks already passed, but a break at 0 stays in play while
						// nothing has been consumed.
						while (breakIndex < breaks.Length && consumed >= breaks[breakIndex]
							&& !(consumed == 0 && breaks[breakIndex] == 0))
						{
							breakIndex++;
						}

						double pageHeight = node.GetLayout().GetAlignedX(0f, context);
						double headerHeight = 0;
						double footerHeight = 0;
						ArrayList headerItems = new ArrayList();
						ArrayList footerItems = new ArrayList();
						this.LayoutLines(keepTogether, isCanvas, blocks, pageIndex, placedFragments, pendingFragments, repeatHeader, repeatFooter,
							scale, pageHeight, topMargin, bottomMargin, location, context, headerItems, footerItems, ref headerHeight, ref footerHeight);

						// Continuation pages lose header height plus top margin and the location
						// moves down by that amount; every page loses footer height plus bottom
						// margin.
						if (!firstPage)
						{
							remaining -= headerHeight + topMargin;
							location.Y += (float)headerHeight + topMargin;
						}
						remaining -= footerHeight + bottomMargin;
						double sliceHeight = Math.Min(remaining, heightToPlace - placed);
						// A slice height that is zero, negative or NaN throws, since no content
						// can be placed on this page.
						if (!(sliceHeight > 0))
						{
							throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("9GcN3ú", 8));
						}

						double segmentStart;
						double segmentPlaced;
						double segmentHeight;
						double segmentX;
						double segmentY;
						double segmentWidth;
						double segmentSliceHeight;
						ElementNode segmentNode = node;

						// Worked case: consumed 300, next break 450, slice 400; 300 + 400 passes
						// 450, so only 150 is placed and consumed lands exactly on the break.
						if (breakIndex < breaks.Length
							&& (consumed < breaks[breakIndex] || (consumed == 0 && breaks[breakIndex] == 0))
							&& consumed + sliceHeight > breaks[breakIndex])
						{
							// the slice ends at the next break position
							bounds = new RectangleF(firstPage ? location : new PointF(location.X, topMargin + (float)headerHeight),
								new SizeF(width, (float)(breaks[breakIndex] - consumed)));
							lastBounds = bounds;
							// On a forced break the slice is shortened by one scale unit when it
							// is taller than that; lastBounds, a struct copy, keeps the untrimmed
							// rectangle.
							if (forcedBreaks.Contains(breakIndex) && bounds.Height > (float)scale)
							{
								bounds.Height -= (float)scale;
							}
							if (node is IElementKey)
							{
								lastIndex = this.Measurer.Elements().IndexOf(node as IElementKey);
							}
							// In measure-only mode the drawing rectangle and the page list get an
							// empty rectangle, while lastBounds still holds the slice.
							if (context.IsMeasureOnly())
							{
								bounds = RectangleF.Empty;
							}
							// Start, placed and height are stored unscaled for the border segment,
							// while segmentSliceHeight stays scaled.
							segmentStart = consumed / scale;
							segmentPlaced = placed / scale;
							segmentHeight = (breaks[breakIndex] - consumed) / scale;
							segmentX = location.X;
							segmentY = firstPage ? location.Y : topMargin + headerHeight;
							segmentWidth = elementSize.Width;
							segmentSliceHeight = breaks[breakIndex] - consumed;
							placed += breaks[breakIndex] - consumed;
							consumed = breaks[breakIndex];
							breakIndex++;
							// origin.Y becomes minus the height placed so far; if the element goes
							// on, the next page draws it shifted up by this much.
							origin.Y = (float)(-placed);
						}
						else
						{
							// the slice fills the room left on the page
							bounds = new RectangleF(firstPage ? location : new PointF(location.X, topMargin + (float)headerHeight),
								new SizeF(width, (float)sliceHeight));
							lastBounds = bounds;
							if (node is IElementKey)
							{
								lastIndex = this.Measurer.Elements().IndexOf(node as IElementKey);
							}
							if (context.IsMeasureOnly())
							{
								bounds = RectangleF.Empty;
							}
							segmentStart = consumed / scale;
							segmentPlaced = placed / scale;
							segmentHeight = sliceHeight / scale;
							segmentX = location.X;
							segmentY = firstPage ? location.Y : topMargin + headerHeight;
							segmentWidth = elementSize.Width;
							segmentSliceHeight = sliceHeight;
							placed += sliceHeight;
							consumed += sliceHeight;
							origin.Y = (float)(-placed);
						}

						// An ItemSlot is sent only when this slice's node index differs from the
						// previous slice's.
						if (lastIndex != previousIndex)
						{
							ItemSlot slot = new ItemSlot(lastIndex, lastBounds, blocks != null ? blocks.Length : -1, this.Measurer);
							if (context != null && context.LayoutListener() != null)
							{
								context.LayoutListener().Notify(slot);
							}
						}
						previousIndex = lastIndex;
						this.RenderChildren(layout, context, headerItems, footerItems);

						// Each page rectangle grows by every slice placed on it, and skipped
						// indices are padded; with one page recorded and pageIndex 3, entries 1
						// and 2 are empty and entry 3 gets this slice.
						if (pageIndex < pages.Count)
						{
							RectangleF pageRect = (RectangleF)pages[pageIndex];
							pages[pageIndex] = new RectangleF(pageRect.X, pageRect.Y, pageRect.Width, pageRect.Height + bounds.Height);
						}
						else
						{
							for (int count = pages.Count; count <= pageIndex; count++)
							{
								if (count != pageIndex)
								{
									pages.Add(RectangleF.Empty);
								}
								else
								{
									pages.Add(bounds);
								}
							}
						}

						if (drawDirect)
						{
							// Direct mode creates a placement of the unscaled item size for each
							// slice and records it as a border segment; it is drawn only when the
							// segment has positive width and height.
							IPdfElement placement = (IPdfElement)this.Measurer.CreateElement(new SizeF(sizes[i].Width, sizes[i].Height));
							placement.GetLayout().SetVisible(true);
							placement.GetLayout().SetClipped(context.IsClipEnabled());
							BorderSegment segment = new BorderSegment(placement, segmentNode, segmentStart, segmentPlaced, segmentHeight, sizes[i].Width,
								segmentX, segmentY, segmentWidth, segmentSliceHeight, bounds, itemNumber);
							context.BorderSegments().Add(segment);
							if (segment.Width() > 0 && segment.Height() > 0)
							{
								(layout as CanvasPageRenderer).DrawPlacedItem(location, elementSize, (ElementPlacement)placement, context, bounds);
							}
						}
						else if (element.IsCanvas())
						{
							(layout as CanvasPageRenderer).LayoutCanvasElement(location, element, sizes[i], elementSize, context, bounds);
						}
						else
						{
							if (context != null && context.IsClipEnabled())
							{
								element.Prepare(this.Measurer);
							}
							(layout as CanvasPageRenderer).DrawScaledElement(location, element, elementSize, context, bounds);
						}

						// the next element continues on the same page
						bool continuesOnPage = false;
						// The next element can share this page only if this one is fully placed, a
						// next element with positive height exists and the last slice left room.
						if (placed >= heightToPlace && i < elements.Length - 1 && sizes[i + 1].Height > 0 && lastBounds.Height < remaining)
						{
							continuesOnPage = true;
						}
						if (!continuesOnPage)
						{
							ItemLayoutRecord record = new ItemLayoutRecord(lastIndex, lastBounds, blocks != null ? blocks.Length : -1, this.Measurer);
							if (context != null && context.LayoutListener() != null)
							{
								context.LayoutListener().Notify(record);
							}
						}

						// These six passes run in this order for every slice, each with the
						// current node, location, scales, offset and slice bounds.
						this.LayoutLines(hasFloat, node, context, location, horizontalScale, scale, offset, bounds);
						this.RenderElement(node, context, location, horizontalScale, scale, offset, stack, bounds);
						this.PaintElement(node, context, location, horizontalScale, scale, offset, bounds);
						this.BuildSegments(floatsRight, node, context, location, horizontalScale, scale, offset, bounds);
						this.ArrangeItems(node, context, location, horizontalScale, scale, offset, bounds);
						this.ArrangeItemsCompact(node, context, location, horizontalScale, scale, offset, bounds);

						// A stop caused by the context or by a node that is not an IElementKey is
						// held off while the next element still fits on this page.
						if (!context.CanContinue() && !continuesOnPage)
						{
							stopped = true;
							break;
						}
						if (!(node is IElementKey) && !continuesOnPage)
						{
							stopped = true;
							break;
						}

						if (placed >= heightToPlace)
						{
							// When the element is done, a next element that has height but no room
							// here starts at the top of a new node; otherwise it starts directly
							// below this slice.
							if (i < elements.Length - 1 && sizes[i + 1].Height > 0 && !(lastBounds.Height < remaining))
							{
								pageIndex++;
								if (pageIndex == lastPage)
								{
									reachedLastPage = true;
									break;
								}
								node = this.NextNode(node);
								layout = node.GetLayout();
								pageCount++;
								location = new PointF(lastBounds.X, 0f);
								break;
							}
							location = new PointF(lastBounds.X, lastBounds.Y + lastBounds.Height);
							break;
						}

						// the element goes on with the next page
						pageIndex++;
						// The rest of the element goes to the next node, starting at origin.Y so
						// the part already placed lies above the page top, with remaining reset to
						// a full page.
						if (pageIndex == lastPage)
						{
							reachedLastPage = true;
							break;
						}
						node = this.NextNode(node);
						pageCount++;
						location.Y = origin.Y;
						remaining = node.GetLayout().GetAlignedX(0f, context);
						layout = node.GetLayout();
						firstPage = false;
					}

					if (reachedLastPage | stopped)
					{
						break;
					}
					// In direct mode the ItemIndex notices are sent after the metafile pass
					// instead.
					offset += heightToPlace;
					if (!drawDirect)
					{
						ItemIndex index = new ItemIndex(i);
						if (context != null && context.LayoutListener() != null)
						{
							context.LayoutListener().Notify(index);
						}
					}
				}
				if (reachedLastPage | stopped)
				{
					break;
				}
			}

			// remove the pages that were not used
			if (blocks != null && pageCount < blocks.Length)
			{
				// Example: firstIndex 2, pageCount 3, initialCount 4 keep 5 elements; the element
				// at index 5 is removed repeatedly until the list has 5 left.
				int keepCount = Math.Max(firstIndex + pageCount, initialCount);
				while (keepCount < this.Measurer.Elements().Count)
				{
					this.Measurer.Elements().Remove(this.Measurer.Elements().ItemAt(keepCount));
				}
			}

			this.RenderPages(context);

			// Before each metafile is rendered, the final direct pass sets that item's unscaled
			// size and number in the page state, stepping the offset as the first pass did.
			if (drawDirect)
			{
				context.SetVerticalOffset(0);
				int itemNumber = -1;
				for (int i = 0; i < elements.Length; i++)
				{
					ICanvasElement element = elements[i];
					itemNumber++;
					if (context.PageState() != null)
					{
						context.PageState().ItemSize = new Size(sizes[i].Width, sizes[i].Height);
						context.PageState().ItemNumber = itemNumber;
					}
					this.RenderMetafile(element, context, bounds);
					context.SetVerticalOffset(context.GetVerticalOffset() + sizes[i].Height);
					ItemIndex index = new ItemIndex(i);
					if (context != null && context.LayoutListener() != null)
					{
						context.LayoutListener().Notify(index);
					}
				}
			}

			// Page bounds are copied out in page index order.
			pageBounds = new RectangleF[pages.Count];
			pages.CopyTo(pageBounds);
			return null;
		}
	}
}
