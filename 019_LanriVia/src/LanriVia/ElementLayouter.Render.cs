/*
 * Draws images and element nodes, splitting tall content across pages. The Draw and DrawImage
 * overloads check their arguments and end in AddImageCore or in Render, which calls RenderLayout
 * with -1 for both maxHeight and width. RenderLayout draws the element one slice per page, moves
 * to the next page through ResolvePage, and raises background events at page start, page end and
 * slice placement. When a page-start event leaves its SlotState visible, the pages added during
 * the call are removed and null is returned.
 */
using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
		/// <summary>
		/// Adds the image through AddImageCore with an empty size and an empty clip.
		/// </summary>
		public INode DrawImage(PointF location, Image image, RenderContext context)
		{
			if (image == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("뛣㯦ຨ䐪ኬṮ㹰楲畴獶バ㽺兼噾镀笄视뷈㴊킌☎뇐㰒耔", 7));
			}
			return this.AddImageCore(location, image, SizeF.Empty, context, RectangleF.Empty);
		}

		public INode Draw(PointF location, INode element)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("뛣㯦ຨ", 0));
			}
			return this.Render(location, element, SizeF.Empty, (RenderContext)null, RectangleF.Empty);
		}

		public INode Draw(PointF location, INode element, SizeF size)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("뛣㯦ຨ䐪", 8));
			}
			return this.Render(location, element, size, (RenderContext)null, RectangleF.Empty);
		}

		public INode Draw(PointF location, INode element, SizeF size, RectangleF clipRect)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("뛣㯦ຨ䐪ኬ", 6));
			}
			return this.Render(location, element, size, (RenderContext)null, clipRect);
		}

		public INode Draw(PointF location, INode element, SizeF size, RenderContext context)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("뛣㯦ຨ㰪", 2));
			}
			return this.Render(location, element, size, context, RectangleF.Empty);
		}

		/// <summary>
		/// Passing -1 for maxHeight and width makes RenderLayout use size.Height (or the pixel
		/// height) and size.Width.
		/// </summary>
		public INode Render(PointF location, INode element, SizeF size, RenderContext context, RectangleF clipRect)
		{
			return this.RenderLayout(location, element, size, -1f, -1f, context, clipRect);
		}

		/// <summary>
		/// The image is cloned before a node is made from it, and maxHeight and width are passed
		/// through to RenderLayout.
		/// </summary>
		public INode DrawImage(PointF location, Image image, SizeF size, float maxHeight, float width, RenderContext context, RectangleF clipRect)
		{
			if (image == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("뛣㯦ຨ䐪뀬怮倰䈲䈴䘶쀸ᐺ࠼", 8));
			}
			INode imageNode = ImageNodeFactory.CreateFromImage(image.Clone() as Image);
			return this.RenderLayout(location, imageNode, size, maxHeight, width, context, clipRect);
		}

		/// <summary>
		/// Returns null for a metafile element, or when a page-start handler leaves the SlotState
		/// visible. Otherwise it returns the element, which may be a copy.
		/// </summary>
		public INode RenderLayout(PointF location, INode element, SizeF size, float maxHeight, float width, RenderContext context, RectangleF clipRect)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			if (element.GetIsMetafile())
			{
				return null;
			}
			// Without a context, canAddPages is false, so only one slice is drawn.
			bool canAddPages = context != null ? context.GetMultiplePages() : false;
			float availableHeight = ComputeAvailableWidth(location.Y, context);
			CanvasContent canvas = this;
			BitmapData2 page = this.layoutState;
			// A stroked footer makes every later slice go to a new page.
			bool forceNewPage = context != null && context.GetFooter() != null ? context.GetFooter().IsStroked : false;
			float renderedHeight = 0f;
			// totalHeight is size.Height when that is positive, otherwise the pixel height
			// converted to ScaleMode. A positive maxHeight overrides both; for example, a
			// size.Height of 0 with a maxHeight of 500 gives 500.
			float totalHeight = size.Height > 0f ? size.Height : PdfHelper.ConvertUnits((float)element.GetPixelHeight(), DpiSettings.Pixel, this.ScaleMode);
			if (maxHeight > 0f)
			{
				totalHeight = maxHeight;
			}
			ForwardingNode forwardingNode = element as ForwardingNode;
			// A node with a count above 1 is replaced by a copy, and the original's image has its
			// frame flag cleared.
			if (forwardingNode.GetCount() > 1)
			{
				element = ImageNodeFactory.CreateCopy(element);
				forwardingNode.GetImage().SetHasFrames(false);
			}
			// paginate ends equal to the context's multiple-pages flag, and true when there is no
			// context.
			bool paginate = true;
			if (context != null)
			{
				paginate = context.GetMultiplePages();
				if (!context.GetMultiplePages())
				{
					paginate = false;
				}
			}
			// The page count is recorded so that pages added during this call can be removed if a
			// handler cancels.
			int pageCount = pageState.Pages.Count;
			if (page is CanvasContext)
			{
				int pageIndex = pageState.Pages.IndexOf(page as CanvasContext);
				SlotState startState = new SlotState(false, pageIndex, pageState);
				if (context != null && context.GetBackground() != null)
				{
					context.GetBackground().RaisePageStart(startState);
				}
				if (startState.IsVisible())
				{
					while (pageCount < pageState.Pages.Count)
					{
						pageState.Pages.Remove(pageState.Pages[pageCount]);
					}
					return null;
				}
			}
			int currentPageIndex = -1;
			RectangleF bounds = RectangleF.Empty;
			bool firstPage = true;
			while (renderedHeight < totalHeight)
			{
				ElementLayouter layouter = canvas as ElementLayouter;
				// A slice is the smaller of the room left on the page and the height still to
				// draw. With totalHeight 1000 and 700 available, the first slice is 700 and the
				// next is min(room on the new page, 300). A slice of zero or less throws.
				float sliceHeight = Math.Min(availableHeight, totalHeight - renderedHeight);
				if (!(sliceHeight > 0f))
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
				}
				// The first slice sits at location; later slices start at Y 0 on their page. A
				// positive width overrides size.Width.
				RectangleF sliceBounds = new RectangleF(firstPage ? location : new PointF(location.X, 0f), new SizeF(width > 0f ? width : size.Width, sliceHeight));
				// When the context asks for clipping and has the multiple-pages flag, the clip
				// becomes the current slice.
				if (context != null && context.GetIsClipped() && !!context.GetMultiplePages())
				{
					clipRect = sliceBounds;
				}
				bounds = sliceBounds;
				if (page is CanvasContext)
				{
					currentPageIndex = pageState.Pages.IndexOf(page as CanvasContext);
				}
				if (context != null)
				{
					context.SetPageBounds(bounds);
					context.SetCurrentPage(currentPageIndex);
				}
				CanvasBand band = new CanvasBand(currentPageIndex, bounds, -1, pageState);
				if (context != null && context.GetBackground() != null)
				{
					context.GetBackground().RaisePageEnd(band);
				}
				if ((context != null && context.GetIsDrawn()) || (this.IsVisible && this.IsLocked))
				{
					element.ApplyOptions(pageState);
				}
				CanvasSlot slot = new CanvasSlot(currentPageIndex, bounds, -1, pageState);
				if (context != null && context.GetBackground() != null)
				{
					context.GetBackground().RaiseText(slot);
				}
				// Drawing goes through the current canvas, which after the first page is the
				// painter of the resolved page.
				layouter.RenderElement(location, element, size, context, clipRect);
				// Only one slice is drawn when pagination is off, when layoutState is not a
				// CanvasContext, or when no pages may be added.
				if (!paginate)
				{
					return element;
				}
				if (!(this.layoutState is CanvasContext))
				{
					return element;
				}
				// renderedHeight grows by the full available height, not by the slice height, so a
				// short final slice still ends the loop.
				renderedHeight += availableHeight;
				if (!canAddPages)
				{
					return element;
				}
				if (!(renderedHeight < totalHeight))
				{
					return element;
				}
				bool isNewPage = false;
				int existingPageCount = pageState.Pages.Count;
				if (page is CanvasContext)
				{
					int nextPageIndex = pageState.Pages.IndexOf(page as CanvasContext) + 1;
					// The next page counts as new when a new page is forced or when its index is
					// past the last existing page.
					isNewPage = forceNewPage ? true : nextPageIndex > existingPageCount - 1;
				}
				page = this.ResolvePage(page, forceNewPage);
				int resolvedPageIndex = page is CanvasContext ? pageState.Pages.IndexOf(page as CanvasContext) : -1;
				SlotState nextState = new SlotState(isNewPage, resolvedPageIndex, pageState);
				if (context != null && context.GetBackground() != null)
				{
					context.GetBackground().RaisePageStart(nextState);
				}
				if (nextState.IsVisible())
				{
					// Cancelling removes pages from max(resolvedIndex, existingPageCount) onward,
					// so pages that existed before this step are kept. With 3 existing pages and a
					// resolved index of 3, removal starts at index 3.
					int firstRemoved = Math.Max(resolvedPageIndex, existingPageCount);
					while (firstRemoved < pageState.Pages.Count)
					{
						pageState.Pages.Remove(pageState.Pages[firstRemoved]);
					}
					return null;
				}
				// A negative Y shifts the element up by the height already placed. After 700 has
				// been drawn, Y becomes -700, so the next part of the element shows at the top of
				// the new page.
				location.Y = -renderedHeight;
				// The room on the next page is taken from its painter, measured from Y 0.
				availableHeight = page.GetPainter().ComputeAvailableWidth(0f, context);
				canvas = page.GetPainter();
				firstPage = false;
			}
			return element;
		}

		public INode Draw(PointF location, INode element, RenderContext context)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("뛣㯦", 15));
			}
			return this.Render(location, element, SizeF.Empty, context, RectangleF.Empty);
		}

		public INode DrawImage(PointF location, Image image, RenderContext context, RectangleF clipRect)
		{
			if (image == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("뛣㯦", 15));
			}
			return this.AddImageCore(location, image, SizeF.Empty, context, clipRect);
		}

		public INode Draw(PointF location, INode element, RenderContext context, RectangleF clipRect)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("뛣㯦ຨ䐪", 6));
			}
			return this.Render(location, element, SizeF.Empty, context, clipRect);
		}
	}
}
