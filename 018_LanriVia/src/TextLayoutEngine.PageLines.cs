using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace LanriVia
{
	internal partial class TextLayoutEngine : LayoutBase, IImageLayout
	{
		private double[] LayoutLines(DrawContext context, double scale, double startOffset, PageGraphics page, int firstPageIndex, PathState pathState, ArrayList breakIndexes, double totalHeight, bool handleFrames, bool handleNodes, out TextLayoutEngine.FlowState[] states, out int lastPageIndex)
		{
			states = new TextLayoutEngine.FlowState[0];
			lastPageIndex = -1;
			if (context == null || context.GetConversionInfo() == null)
			{
				return new double[0];
			}
			ConversionInfo info = context.GetConversionInfo();
			float headerHeight = context.GetHeaderHeight();
			float footerHeight = context.GetFooterHeight();
			double offset = startOffset;
			double position = 0.0;
			double pendingShift = 0.0;
			ArrayList breaks = new ArrayList();
			ArrayList stateList = new ArrayList();
			double[] result = new double[0];
			int pageNumber = 1;
			double consumedHeight = 0.0;
			bool clipped = pathState.isClipped;
			int initialPageCount = this.resources.Pages().Count;
			bool stackFrames = context.IsFrameStacking();
			bool stackNodes = context.IsNodeStacking();

			int pageIndex = firstPageIndex + pageNumber - 1;
			int pagesAfter = this.resources.Pages().Count - pageIndex - 1;
			bool isNewPage = this.resources.Pages().Count - 1 < pageIndex;
			PageGraphics currentPage = page;
			PageSlot slot = new PageSlot(isNewPage, pageIndex, this.resources);
			if (context.GetPageCallback() != null)
			{
				context.GetPageCallback().Notify(slot);
			}
			if (slot.Selected())
			{
				lastPageIndex = 0;
				return result;
			}
			double available = (currentPage.GetPage().GetAvailableHeight(0f, context) - footerHeight) / scale;
			double visibleHeight = available;
			int nextPageIndex = firstPageIndex + pageNumber - 1 + 1;
			bool nextIsNew = clipped ? true : this.resources.Pages().Count - 1 < nextPageIndex;
			PageGraphics nextPage = this.CreateNextPage(currentPage as DocumentSettings, clipped) as PageGraphics;
			slot = new PageSlot(nextIsNew, nextPageIndex, this.resources);
			if (context.GetPageCallback() != null)
			{
				context.GetPageCallback().Notify(slot);
			}
			if (slot.Selected())
			{
				lastPageIndex = nextPageIndex;
			}
			double nextAvailable = (nextPage.GetPage().GetAvailableHeight(0f, context) - headerHeight - footerHeight) / scale;
			double nextInitialAvailable = nextAvailable;
			Frame[] frames = info.Frames().ToArray();
			LayoutNode[] nodes = info.Nodes().ToArray();
			TextLayoutEngine.FlowState state = new TextLayoutEngine.FlowState(pageNumber, consumedHeight, available);
			if (handleNodes)
			{
				double maxNodeHeight = 0.0;
				for (int j = 0; j < nodes.Length; j++)
				{
					LayoutNode node = nodes[j];
					RectangleF shifted = node.Rect;
					shifted.Offset(0f, (float)startOffset);
					RectangleF firstArea = new RectangleF(node.Rect.Left, 0f, node.Rect.Width, (float)visibleHeight);
					float nodeHeight = node.Source.GetBounds().Height;
					if (shifted.IntersectsWith(firstArea) && nodeHeight < available)
					{
						if (stackNodes)
						{
							available -= nodeHeight;
						}
						else
						{
							maxNodeHeight = Math.Max(maxNodeHeight, (double)nodeHeight);
						}
						state.MarkNode(j);
						state.NodeHeights[j] = nodeHeight;
					}
				}
				if (!stackNodes)
				{
					available -= maxNodeHeight;
				}
			}
			state.Available = available;
			if (!(state.Available > 0.0))
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 13));
			}
			stateList.Add(state);

			SortedList items = info.Items();
			bool stopped = false;
			for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
			{
				try
				{
					LineItem item = (LineItem)items.GetByIndex(itemIndex);
					double itemTop = item.Y + offset;
					while (!(consumedHeight + available > itemTop))
					{
						position += available - (pageNumber == 1 ? startOffset : 0.0) - pendingShift;
						pendingShift = 0.0;
						if (handleNodes)
						{
							for (int k = 0; k <= state.LastNodeIndex(); k++)
							{
								LayoutNode node = nodes[k];
								if (node.Rect.Bottom - position > node.Source.GetBounds().Height && position - node.Rect.Top > 0.0)
								{
									state.SplitNodes.Add(node);
								}
								else if (state.NodeHeights.ContainsKey(k))
								{
									state.CarriedNodes.Add(node);
								}
							}
						}
						pageNumber++;
						consumedHeight += available;
						pageIndex = nextPageIndex;
						available = nextInitialAvailable;
						currentPage = nextPage;
						if (lastPageIndex == pageIndex)
						{
							stopped = true;
							break;
						}
						nextPageIndex = pageIndex + 1;
						nextIsNew = clipped ? true : this.resources.Pages().Count - 1 < nextPageIndex;
						nextPage = this.CreateNextPage(currentPage as DocumentSettings, clipped) as PageGraphics;
						slot = new PageSlot(nextIsNew, nextPageIndex, this.resources);
						if (context.GetPageCallback() != null)
						{
							context.GetPageCallback().Notify(slot);
						}
						if (slot.Selected())
						{
							lastPageIndex = nextPageIndex;
						}
						nextAvailable = (nextPage.GetPage().GetAvailableHeight(0f, context) - headerHeight - footerHeight) / scale;
						nextInitialAvailable = nextAvailable;
						state = new TextLayoutEngine.FlowState(pageNumber, consumedHeight, available);
						if (handleFrames)
						{
							double maxFrameHeight = 0.0;
							for (int f = 0; f < frames.Length; f++)
							{
								Frame frame = frames[f];
								float frameHeight = frame.Anchor.GetBounds().Height;
								if (position - frame.Bounds.Top > frameHeight
									&& frame.Bounds.Bottom > position + 2.0
									&& (!frame.Visible || frame.Bounds.Bottom - position > frame.Clip.Height)
									&& frameHeight < available)
								{
									state.Frames.Add(frame);
									if (stackFrames)
									{
										available -= frameHeight;
									}
									else
									{
										maxFrameHeight = Math.Max(maxFrameHeight, (double)frameHeight);
									}
								}
							}
							if (!stackFrames)
							{
								available -= maxFrameHeight;
							}
						}
						visibleHeight = available;
						if (handleNodes)
						{
							double maxNodeHeight = 0.0;
							for (int j = 0; j < nodes.Length; j++)
							{
								LayoutNode node = nodes[j];
								RectangleF pageArea = new RectangleF(node.Rect.Left, (float)position, node.Rect.Width, (float)visibleHeight);
								float nodeHeight = node.Source.GetBounds().Height;
								if (node.Rect.IntersectsWith(pageArea) && node.Rect.Bottom - position > nodeHeight && nodeHeight < available)
								{
									if (stackNodes)
									{
										available -= nodeHeight;
									}
									else
									{
										maxNodeHeight = Math.Max(maxNodeHeight, (double)nodeHeight);
									}
									state.MarkNode(j);
									state.NodeHeights[j] = nodeHeight;
								}
							}
							if (!stackNodes)
							{
								available -= maxNodeHeight;
							}
						}
						state.Available = available;
						if (!(state.Available > 0.0))
						{
							throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 13));
						}
						stateList.Add(state);
					}
					if (stopped)
					{
						break;
					}

					if (item is StyledShape)
					{
						double shift = consumedHeight + available - itemTop;
						double itemY = item.Y;
						breaks.Add(itemY);
						if (item.Enabled)
						{
							breakIndexes.Add(breaks.Count - 1);
						}
						pendingShift = shift;
						offset += shift;
						int next = itemIndex + 1;
						while (next < items.Count && !(((LineItem)items.GetByIndex(next)).Y > itemY))
						{
							next++;
						}
						itemIndex = next - 1;
						continue;
					}

					bool eligible = (context.IsRectangleBreakEnabled() && item is LabeledRectangle)
						|| (context.IsBoundedBreakEnabled() && item is BoundedShape)
						|| item is TopAnchoredShape;
					if (!eligible || !(item.Height < nextAvailable) || !(itemTop + item.Height > consumedHeight + available))
					{
						continue;
					}

					double breakTop = item.Y;
					bool keepTogether = item.Enabled;
					double itemOffset = itemTop - consumedHeight;
					double pageTop = item.Y - itemOffset;
					for (int i = itemIndex - 1; i > 0; i--)
					{
						LineItem previous = (LineItem)items.GetByIndex(i);
						double previousY = previous.Y;
						if (previousY < pageTop || breakTop <= pageTop)
						{
							break;
						}
						double previousTop = previousY + offset;
						bool candidate = (context.IsRectangleBreakEnabled() && previous is LabeledRectangle)
							|| (context.IsBoundedBreakEnabled() && previous is BoundedShape)
							|| previous is TopAnchoredShape;
						if (candidate && previous.Height < nextAvailable && previousTop < breakTop + offset && previousY + previous.Height > breakTop)
						{
							breakTop = previous.Y;
							keepTogether = previous.Enabled;
						}
					}
					if (!(breakTop > pageTop) && context.IsRectangleBreakEnabled() && context.IsBoundedBreakEnabled() && itemIndex > 0)
					{
						breakTop = item.Y;
						keepTogether = item.Enabled;
						for (int i = itemIndex - 1; i > 0; i--)
						{
							LineItem previous = (LineItem)items.GetByIndex(i);
							if (previous is BoundedShape)
							{
								continue;
							}
							double previousY = previous.Y;
							if (previousY < pageTop || breakTop <= pageTop)
							{
								break;
							}
							double previousTop = previousY + offset;
							bool candidate = (context.IsRectangleBreakEnabled() && previous is LabeledRectangle) || previous is TopAnchoredShape;
							if (candidate && previous.Height < nextAvailable && previousTop < breakTop + offset && previousY + previous.Height > breakTop)
							{
								breakTop = previous.Y;
								keepTogether = false;
							}
						}
					}
					if (!(breakTop > pageTop))
					{
						continue;
					}

					double shiftBy = consumedHeight + available - (breakTop + offset);
					double limit = item.Y + offset + shiftBy;
					if (handleFrames)
					{
						double breakPosition = position + available - shiftBy;
						for (int f = 0; f < frames.Length; f++)
						{
							Frame frame = frames[f];
							if (frame.Bounds.Top < breakPosition && frame.Bounds.Bottom > breakPosition)
							{
								float frameHeight = frame.Anchor.GetBounds().Height;
								if (frameHeight < nextAvailable)
								{
									nextAvailable -= frameHeight;
								}
							}
						}
					}
					double nextVisibleHeight = nextAvailable;
					if (handleNodes)
					{
						double nodeTop = position + available - shiftBy;
						for (int j = 0; j < nodes.Length; j++)
						{
							LayoutNode node = nodes[j];
							RectangleF nextArea = new RectangleF(node.Rect.Left, (float)nodeTop, node.Rect.Width, (float)nextVisibleHeight);
							if (node.Rect.IntersectsWith(nextArea))
							{
								float nodeHeight = node.Source.GetBounds().Height;
								if (nodeHeight < nextAvailable)
								{
									nextAvailable -= nodeHeight;
								}
							}
						}
					}
					if (!(consumedHeight + available + nextAvailable > limit) || breaks.Contains(breakTop))
					{
						continue;
					}
					breaks.Add(breakTop);
					if (keepTogether)
					{
						breakIndexes.Add(breaks.Count - 1);
					}
					pendingShift = shiftBy;
					offset += shiftBy;
					int following = itemIndex + 1;
					while (following < items.Count && !(((LineItem)items.GetByIndex(following)).Y > breakTop))
					{
						following++;
					}
					itemIndex = following - 1;
				}
				catch
				{
				}
			}

			int lastUsedPage = stopped ? pageIndex - 1 : pageIndex;
			if (!stopped)
			{
				while (position < totalHeight)
				{
					position += available - (pageNumber == 1 ? startOffset : 0.0) - pendingShift;
					pendingShift = 0.0;
					if (handleNodes)
					{
						for (int k = 0; k <= state.LastNodeIndex(); k++)
						{
							LayoutNode node = nodes[k];
							if (node.Rect.Bottom - position > node.Source.GetBounds().Height && position - node.Rect.Top > 0.0)
							{
								state.SplitNodes.Add(node);
							}
							else if (state.NodeHeights.ContainsKey(k))
							{
								state.CarriedNodes.Add(node);
							}
						}
					}
					if (!(position < totalHeight))
					{
						break;
					}
					pageNumber++;
					consumedHeight += available;
					pageIndex = firstPageIndex + pageNumber - 1;
					if (nextPageIndex == pageIndex)
					{
						available = nextInitialAvailable;
						currentPage = nextPage;
						if (lastPageIndex == pageIndex)
						{
							break;
						}
						lastUsedPage++;
					}
					else
					{
						isNewPage = clipped ? true : this.resources.Pages().Count - 1 < pageIndex;
						currentPage = this.CreateNextPage(currentPage as DocumentSettings, clipped) as PageGraphics;
						slot = new PageSlot(isNewPage, pageIndex, this.resources);
						if (context.GetPageCallback() != null)
						{
							context.GetPageCallback().Notify(slot);
						}
						if (slot.Selected())
						{
							break;
						}
						lastUsedPage++;
						available = (currentPage.GetPage().GetAvailableHeight(0f, context) - (pageNumber == 1 ? footerHeight : headerHeight + footerHeight)) / scale;
					}
					state = new TextLayoutEngine.FlowState(pageNumber, consumedHeight, available);
					if (handleFrames)
					{
						double maxFrameHeight = 0.0;
						for (int f = 0; f < frames.Length; f++)
						{
							Frame frame = frames[f];
							float frameHeight = frame.Anchor.GetBounds().Height;
							if (position - frame.Bounds.Top > frameHeight
								&& frame.Bounds.Bottom > position + 2.0
								&& (!frame.Visible || frame.Bounds.Bottom - position > frame.Clip.Height)
								&& frameHeight < available)
							{
								state.Frames.Add(frame);
								if (stackFrames)
								{
									available -= frameHeight;
								}
								else
								{
									maxFrameHeight = Math.Max(maxFrameHeight, (double)frameHeight);
								}
							}
						}
						if (!stackFrames)
						{
							available -= maxFrameHeight;
						}
					}
					visibleHeight = available;
					if (handleNodes)
					{
						double maxNodeHeight = 0.0;
						for (int j = 0; j < nodes.Length; j++)
						{
							LayoutNode node = nodes[j];
							RectangleF pageArea = new RectangleF(node.Rect.Left, (float)position, node.Rect.Width, (float)visibleHeight);
							float nodeHeight = node.Source.GetBounds().Height;
							if (node.Rect.IntersectsWith(pageArea) && node.Rect.Bottom - position > nodeHeight && nodeHeight < available)
							{
								if (stackNodes)
								{
									available -= nodeHeight;
								}
								else
								{
									maxNodeHeight = Math.Max(maxNodeHeight, (double)nodeHeight);
								}
								state.MarkNode(j);
								state.NodeHeights[j] = nodeHeight;
							}
						}
						if (!stackNodes)
						{
							available -= maxNodeHeight;
						}
					}
					state.Available = available;
					if (!(state.Available > 0.0))
					{
						throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 13));
					}
					stateList.Add(state);
				}
			}

			if (clipped)
			{
				int keepCount = Math.Max(lastUsedPage, initialPageCount - pagesAfter - 1) + 1;
				while (keepCount < this.resources.Pages().Count - pagesAfter)
				{
					this.resources.Pages().Remove(this.resources.Pages().GetAt(keepCount));
				}
			}
			else
			{
				int keepCount = Math.Max(lastUsedPage, initialPageCount - 1) + 1;
				while (keepCount < this.resources.Pages().Count)
				{
					this.resources.Pages().Remove(this.resources.Pages().GetAt(keepCount));
				}
			}

			result = new double[breaks.Count];
			breaks.CopyTo(result);
			states = new TextLayoutEngine.FlowState[stateList.Count];
			stateList.CopyTo(states);
			return result;
		}
	}
}
